/*
 * Automates IIS setup by building appcmd argument strings, running them through
 * IsSetupProcess.ExecuteCommand and adding progress text to a caller-supplied message list. URL
 * helpers derive a base address and a site name from a web service URL, and a path-list helper
 * adds a default entry. Pool methods create, configure, check and delete application pools.
 * ConfigureSiteApplication walks the parent segments of an application path, creating folders,
 * replacing same-named virtual directories and adding applications bound to a pool. The pool
 * methods turn exceptions into a message and a false result instead of throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace IsUtils
{
    /// <summary>
    /// IIS部署辅助工具
    /// 提供IIS应用程序池、站点、Web配置等自动化管理功能
    /// 适用于.NET 10.0应用程序
    /// </summary>
    public partial class IsSetupUpgrade
    {

        #region JSON得到修改处理函数

        /// <summary>
        /// Scans every property and compares keys case-insensitively, returning the first match's
        /// value; null means no key matched, but a property whose value is JSON null also yields
        /// null.
        /// </summary>
        private static JsonNode FindJsonNodeIgnoreCase(JsonObject container, string name)
        {
            foreach (var item in container)
            {
                if (string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Null or empty input is returned unchanged.
        /// </summary>
        private static string NormalizeAppPathList(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // Without "main:", only a list with no ';' is changed: "/app" becomes "/app;/main",
            // while "/a;/b" is returned untouched.
            if (input.IndexOf("main:", StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (input.IndexOf(";", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    input = input.TrimStart(';') + ";/main";
                }
                return input;
            }

            // With "main:", entries are split on ';', trimmed and emptied entries dropped, so "
            // main:/x ; ;/y" rejoins as "main:/x;/y".
            string[] parts = input.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> result = new List<string>();

            for (int i = 0; i < parts.Length; i++)
            {
                string processed = parts[i].Trim();
                if (!string.IsNullOrEmpty(processed))
                {
                    result.Add(processed);
                }
            }

            string joined = string.Join(";", result);
            // A single surviving entry gets the default appended, e.g. "main:/x;" becomes
            // "main:/x" and then "main:/x;/main".
            if (joined.IndexOf(";", StringComparison.OrdinalIgnoreCase) < 0)
            {
                joined = joined.TrimStart(';') + ";/main";
            }

            return joined;
        }

        #endregion JSON得到修改处理函数

        #region 提取操作处理

        /// <summary>
        /// 从WebServiceUrl中提取baseUrl（去掉接口部分）
        /// </summary>
        public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
        {
            // An empty result also covers input that Uri cannot parse, because the catch below
            // returns the same value.
            if (string.IsNullOrEmpty(webServiceUrl))
                return string.Empty;

            try
            {
                Uri uri = new Uri(webServiceUrl);
                string[] segments = uri.Segments;

                // 构建baseUrl：协议 + 主机 + 端口 + 接口段之前的路径
                string basePath = "";
                // Segments are copied until one matches the resolved marker case-insensitively, so
                // that segment and everything after it are dropped. Segments other than the last
                // keep their trailing slash, e.g. "/", "app/", "x".
                for (int i = 0; i < segments.Length; i++)
                {
                    if (string.Equals(segments[i].TrimStart('/'), StringTable.Resolve(95622), StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    basePath += segments[i];
                }

                return $"{uri.Scheme}://{uri.Authority}{(basePath.Length > 1 ? basePath : string.Empty)}";
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 从WebServiceUrl中提取IIS站点名称
        /// </summary>
        public static string GetIISSiteNameFromUrl(string webServiceUrl)
        {
            // Missing input, unparsable URLs and loopback or numeric hosts all fall back to
            // "Default Web Site".
            if (string.IsNullOrEmpty(webServiceUrl))
                return "Default Web Site";

            try
            {
                // 从域名中提取站点名（去掉端口）
                string host = new Uri(webServiceUrl).Host;

                string siteName = host;
                if (!siteName.StartsWith("localhost", StringComparison.OrdinalIgnoreCase) &&
                    !siteName.Contains("127.0.0.1") &&
                    !IPAddress.TryParse(siteName, out _))
                {
                    return siteName;

                }

                return "Default Web Site";
            }
            catch
            {
                return "Default Web Site";
            }
        }

        /// <summary>
        /// 将文件复制为带时间标识的备份文件
        /// </summary>
        private static string CreateConfigBackup(string filePath)
        {
            // 备份文件所在目录
            string directory = Path.GetDirectoryName(filePath);
            // GetDirectoryName returns null for a root path, in which case the resolved fallback
            // value is used as the directory.
            if (directory == null)
                directory = StringTable.Resolve(95258);

            // 文件名与扩展名
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);

            DateTime now = DateTime.Now;
            string dateStr = now.ToString("yyyyMMdd");//标识本日
            // The backup goes in the same directory, named file name + resolved separator +
            // yyyyMMdd + extension. Because File.Copy overwrites, a second backup on the same day
            // replaces the first. Copy failures propagate to the caller.
            string backupName = string.Concat(fileName, StringTable.Resolve(95258), dateStr, extension);
            string result = Path.Combine(directory, backupName);
            File.Copy(filePath, result, true);

            return result;
        }

        #endregion 提取操作处理

        /// <summary>
        /// 去除命令参数中的引号
        /// </summary>
        private static string StripQuotes(string value)
        {
            // Removes every double quote so a value can be wrapped in quotes inside an appcmd
            // argument; null stays null.
            return value?.Replace("\"", string.Empty);
        }

        /// <summary>
        /// 创建应用程序池
        /// </summary>
        public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
        {
            messages = new List<string>();
            bool success = true;

            // Each suffix is appended to the prefix, so prefix "Shop" gives "ShopAppPool",
            // "Shopup_SubAppPool", "Shopms_SubAppPool" and "ShopCrmAppPool".
            string[] poolSuffixes = new string[] { "AppPool", "up_SubAppPool", "ms_SubAppPool", "CrmAppPool" };

            // A failure does not stop the loop; every pool is attempted and the overall result is
            // false if any one failed.
            foreach (string suffix in poolSuffixes)
            {
                string poolName = string.IsNullOrEmpty(poolNamePrefix) ? suffix : poolNamePrefix + suffix;
                if (!CreateIISPool(poolName, messages))
                {
                    success = false;
                }
            }

            if (!success)
                messages.Add("部份池创建失败。");

            return success;
        }

        /// <summary>
        /// 创建应用程序池（支持自定义参数）
        /// </summary>
        public static bool CreateIISPool(string poolName, List<string> messages=null)
        {
            messages?.Add($"正在创建应用程序池: {poolName}");

            try
            {
                // Without appcmd at AppCmdPath nothing is attempted and false is returned.
                if (!File.Exists(AppCmdPath))
                {
                    messages?.Add("IIS 未找到命令appcmd，请检查系统环境！");
                    return false;
                }

                // 先检查应用程序池是否存在
                var poolsChkInfo = IsSetupProcess.ExecuteCommand($"list apppool {"\"" + StripQuotes(poolName) + "\""}");
                // The existence test is a case-sensitive substring match on the list output. If it
                // matches, creation is skipped and the existing pool is only configured through
                // SetPoolCommand.
                if (poolsChkInfo.exitCode == 0)
                {
                    // 找到同名池
                    if (poolsChkInfo.output.Contains(poolName))
                    {
                        // 池已存在，直接配置
                        messages?.Add($"池名称 {poolName} 已被使用停法创建，正在改名处理!");
                        return IsSetupProcess.SetPoolCommand(poolName, messages);
                    }
                }

                // 1. 创建应用程序池
                var poolInfo = IsSetupProcess.ExecuteCommand($"add apppool {"\"" + StripQuotes(poolName) + "\""}");
                // A failed add reports the result's third tuple element after a resolved prefix,
                // and SetPoolCommand is not reached.
                if (poolInfo.exitCode != 0)
                {
                    messages?.Add(StringTable.Resolve(96229) + poolInfo.Item3);
                    return false;
                }

                // 创建成功
                return IsSetupProcess.SetPoolCommand(poolName, messages);
            }
            catch (Exception ex)
            {
                messages?.Add($"创建应用程序池时出错: {IsSetupPublic.GetExceptionMessageTexts(ex)}");
                return false;
            }
        }

        /// <summary>
        /// 对应用程序池执行检查命令并报告结果
        /// </summary>
        private static bool CheckIISPoolExists(string poolName, List<string> messages)
        {
            try
            {
                string safePoolName = StripQuotes(poolName);
                // Four commands share a resolved prefix and the quote-stripped name and differ
                // only in a resolved suffix. Only the first two exit codes are examined; the last
                // two results are discarded.
                var firstInfo = IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(95748), safePoolName, StringTable.Resolve(95841)));
                var secondInfo = IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(95748), safePoolName, StringTable.Resolve(95820)));
                IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(95748), safePoolName, StringTable.Resolve(95873)));
                IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(95748), safePoolName, StringTable.Resolve(94563)));

                // Both branches return true and differ only in the message added; false comes only
                // from an exception.
                if (firstInfo.exitCode == 0 && secondInfo.exitCode == 0)
                {
                    messages?.Add(string.Concat(StringTable.Resolve(94647), poolName, StringTable.Resolve(94632)));
                    return true;
                }

                messages?.Add(StringTable.Resolve(94613));
                return true;
            }
            catch (Exception ex)
            {
                messages?.Add(StringTable.Resolve(94668) + IsSetupPublic.GetExceptionMessageTexts(ex));
                return false;
            }
        }

        /// <summary>
        /// 删除指定的应用程序池
        /// </summary>
        public static bool DeleteIISPool(string poolName, List<string> messages = null)
        {
            messages?.Add($"正在删除应用程序池: {poolName}");

            try
            {
                // 未找到appcmd时不做处理
                if (!File.Exists(AppCmdPath))
                {
                    // A missing appcmd counts as success, with no command run.
                    return true;
                }

                var poolInfo = IsSetupProcess.ExecuteCommand($"delete apppool {"\"" + StripQuotes(poolName) + "\""}");
                // A non-zero exit code returns false without adding a message.
                return poolInfo.exitCode == 0;
            }
            catch (Exception ex)
            {
                messages?.Add($"删除应用程序池时出错: {IsSetupPublic.GetExceptionMessageTexts(ex)}");
                return false;
            }
        }

        /// <summary>
        /// 在站点下逐级配置应用程序
        /// 创建物理目录、处理已有虚拟目录并添加应用程序
        /// </summary>
        /// <param name="siteName">IIS站点名称</param>
        /// <param name="appPath">应用程序路径</param>
        /// <param name="physicalPath">物理根目录</param>
        /// <param name="poolName">应用程序池名称</param>
        /// <param name="messages">消息列表</param>
        /// <returns>处理是否成功</returns>
        private static bool ConfigureSiteApplication(string siteName, string appPath, string physicalPath, string poolName, List<string> messages)
        {
            // Trailing slashes and empty segments are dropped, so "/a/b/c/" gives ["a","b","c"]. A
            // path with one segment or none needs no parent applications and returns at once. A
            // null appPath throws, since nothing here catches.
            string[] urlSegments = appPath.TrimEnd('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (urlSegments.Length <= 1)
            {
                return true;
            }
            string urlPath = "";
            string targetPath = physicalPath;
            // Only ancestor segments are processed. For "/a/b/c" the loop handles "a" and then
            // "a/b", with physical paths physicalPath\a and physicalPath\a\b, leaving the last
            // segment to the caller.
            for (int i = 0; i < urlSegments.Length - 1; i++)
            {
                // urlPath grows cumulatively, each step adding the resolved separator and the next
                // segment.
                urlPath = string.Concat(urlPath, StringTable.Resolve(94404), urlSegments[i]);
                targetPath = Path.Combine(targetPath, urlSegments[i]);

                // 查询已有应用程序
                var appsInfo = IsSetupProcess.ExecuteCommand(StringTable.Resolve(94418));
                string targetValue = string.Concat(StringTable.Resolve(95034), siteName, urlPath, StringTable.Resolve(95036));

                bool appExists = appsInfo.exitCode == 0
                    && !string.IsNullOrWhiteSpace(appsInfo.output)
                    && appsInfo.output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                        .Any(line => line.IndexOf(targetValue, StringComparison.OrdinalIgnoreCase) >= 0);

                if (appExists)
                {
                    messages?.Add(string.Concat(StringTable.Resolve(95026), siteName, urlPath, StringTable.Resolve(95013)));
                }
                else
                {
                    // 检查同名虚拟目录
                    string vdirName = string.Concat(siteName, urlPath, StringTable.Resolve(94404));
                    var vdirInfo = IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(94987), StripQuotes(vdirName), StringTable.Resolve(95036)));
                    bool vdirExists = vdirInfo.exitCode == 0
                        && !string.IsNullOrWhiteSpace(vdirInfo.output)
                        && vdirInfo.output.IndexOf(string.Concat(StringTable.Resolve(94983), vdirName, StringTable.Resolve(95036)), StringComparison.OrdinalIgnoreCase) >= 0;

                    // A virtual directory at the same path is deleted before the application is
                    // added there. A failed delete is only reported, and processing continues.
                    if (vdirExists)
                    {
                        messages?.Add(string.Concat(StringTable.Resolve(95096), siteName, urlPath, StringTable.Resolve(95065)));
                        var deleteInfo = IsSetupProcess.ExecuteCommand(string.Concat(StringTable.Resolve(95053), StripQuotes(vdirName), StringTable.Resolve(95036)));
                        if (deleteInfo.exitCode != 0)
                        {
                            messages?.Add(StringTable.Resolve(95167) + deleteInfo.Item3);
                        }
                    }

                    // 创建物理目录
                    if (!Directory.Exists(targetPath))
                    {
                        // Folder creation failures are logged but do not stop the application from
                        // being added.
                        try
                        {
                            Directory.CreateDirectory(targetPath);
                            messages?.Add(StringTable.Resolve(95125) + targetPath);
                        }
                        catch (Exception ex)
                        {
                            messages?.Add(string.Concat(StringTable.Resolve(95216), targetPath, StringTable.Resolve(95170), IsSetupPublic.GetExceptionMessageTexts(ex)));
                        }
                    }

                    if (!string.IsNullOrEmpty(poolName))
                    {
                        // For an existing pool this call reconfigures the pool through
                        // SetPoolCommand. Its result is not checked.
                        CreateIISPool(poolName, messages);
                    }

                    // Without a pool name, the resolved default pool name is used.
                    string appPoolName = string.IsNullOrEmpty(poolName) ? StringTable.Resolve(95175) : poolName;
                    messages?.Add($"{StringTable.Resolve(94768)}{siteName}{urlPath}{StringTable.Resolve(94726)}{appPoolName}{StringTable.Resolve(94797)}");

                    // 添加应用程序
                    var addInfo = IsSetupProcess.ExecuteCommand($"{StringTable.Resolve(94884)}{StripQuotes(siteName)}{StringTable.Resolve(94898)}{StripQuotes(urlPath)}{StringTable.Resolve(94787)}{StripQuotes(targetPath)}{StringTable.Resolve(94853)}{StripQuotes(appPoolName)}{StringTable.Resolve(95036)}");
                    // A failed add is only reported; the loop goes on to the next segment.
                    if (addInfo.exitCode != 0)
                    {
                        messages?.Add(StringTable.Resolve(94952) + addInfo.Item3);
                    }
                    else
                    {
                        messages?.Add(string.Concat(StringTable.Resolve(167225), siteName, urlPath));
                    }
                }
            }

            // The method returns true whatever the individual commands returned; callers learn of
            // problems only through the messages.
            return true;
        }
    }
}
