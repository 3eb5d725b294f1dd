/*
 * Carries settings from an existing installation's XML config files into the JSON appsettings
 * files of the newer apps during an upgrade install. ExtractLegacySettings probes fixed relative
 * paths under one main directory and returns a connection string, two encryption keys and a web
 * service URL through out parameters. UpdateAllAppSettings takes those values and writes them into
 * each app's appsettings.json. Progress goes into a message list, and exceptions inside the file
 * helpers become a false result instead of propagating. JSON edits go through SetJsonObjectValue,
 * which matches existing keys regardless of case so that the original key spelling survives the
 * rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace IsUtils
{
    /// <summary>
    /// Qlm 設定ファイルのアップグレード支援（appsettings.json / Web.config）。
    /// </summary>
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// 検索ディレクトリ配下の Web.config 群から現行設定を抽出し、
        /// 上書きアップデートに引き継ぐための値を求める。
        /// </summary>
        /// <param name="mainDirectory">検索ディレクトリ（例: Publish）。</param>
        /// <param name="connectionString">抽出した接続文字列（見つからない場合は空）。</param>
        /// <param name="communicationEncryptionKey">通信暗号化キー（見つからない場合は空）。</param>
        /// <param name="adminEncryptionKey">管理パスワード暗号化キー（見つからない場合は空）。</param>
        /// <param name="webServiceUrl">Web サービス URL（見つからない場合は空）。</param>
        /// <param name="messages">処理ログ。</param>
        /// <returns>接続文字列・通信暗号化キー・管理パスワード暗号化キーをすべて抽出できたら true。</returns>
        public static bool ExtractLegacySettings(string mainDirectory,
            out string connectionString, out string communicationEncryptionKey,
            out string adminEncryptionKey, out string webServiceUrl, out List<string> messages)
        {
            string configPath;
            // Every out value starts as an empty string, so callers can treat empty as not found
            // whichever branches below run. messages is a fresh list on each call.
            connectionString = string.Empty;

            // 抽出値の初期化（未検出 = 新規扱いのため空文字）
            communicationEncryptionKey = string.Empty;
            adminEncryptionKey = string.Empty;
            webServiceUrl = string.Empty;
            messages = new List<string>();

            // ① QlmLicenseServer/QlmLicenseServe.dll.config から接続文字列と暗号化キーを抽出
            configPath = Path.Combine(mainDirectory, "QlmLicenseServer/QlmLicenseServe.dll.config");
            // When the nested server folder has no config, the same file name is tried directly in
            // the main directory. Only one of the two paths is ever read.
            if (!File.Exists(configPath)) {
                // 配置先が異なる場合を考慮してフォルダ階層を確認
                configPath = Path.Combine(mainDirectory, "QlmLicenseServe.dll.config");
            }
            if (File.Exists(configPath)) {
                messages.Add($"--- {configPath} から接続文字列/暗号化キーを抽出");
                // The three values are copied only when the helper reports success. After a failed
                // call all three stay empty, which makes the method return false.
                if (ExtractQlmSettingsFromWebConfig(
                    configPath, out var ekey, out var akey, out var conn, out var emsg)) {
                    communicationEncryptionKey = ekey;
                    adminEncryptionKey = akey;
                    connectionString = conn;
                    messages.Add($"--- {emsg}");
                } else {
                    messages.Add($"--- 抽出に失敗しました: {emsg}");
                }
            }

            // ② ADE/QlmLicenseServe/Web.config から WebServiceUrl を抽出
            // ADE/QlmLicenseServe/Web.config がない場合は ADE/QlmCustomerSite/Web.config から抽出を試みる
            var target1 = Path.Combine(mainDirectory, "ADE/QlmLicenseServe/Web.config");
            // auxPath stays empty for the license server location and is set only when falling
            // back to the customer site file. It is passed to the helper unchanged.
            var auxPath = "";
            if (!File.Exists(target1)) {
                target1 = Path.Combine(mainDirectory, "ADE/QlmCustomerSite/Web.config");
                auxPath = "Qlm構成";
            }
            // If neither web config exists, this block adds no message and the URL is left for the
            // Portal fallback below.
            if (File.Exists(target1)) {
                messages.Add($"--- {target1} から WebServiceUrl/暗号化キーを抽出");
                // The keys and connection string returned here are discarded. Only the service URL
                // is taken from this file, also when the file lacks a key or the connection string.
                if (ExtractQlmSettingsFromCustomerSiteWebConfig(
                    target1, auxPath,
                    out var ekey, out var akey, out var conn,
                    out var wsurl, out var emsg) || !string.IsNullOrEmpty(wsurl)) {
                    // This branch runs on success or on a failure that still produced a URL. A
                    // failure with no URL adds no message at all, so its error text is dropped.
                    if (!string.IsNullOrEmpty(wsurl)) {
                        webServiceUrl = wsurl;
                    }
                    messages.Add(emsg);
                }
            }

            // webServiceUrl が取れていない場合ここで取得を試みる。
            if (string.IsNullOrEmpty(webServiceUrl)) {
                // The Portal config is read only when neither earlier file yielded a URL, so it
                // has the lowest priority of the three sources.
                string configPortalPath = Path.Combine(mainDirectory, "Portal/Web.config");
                if (File.Exists(configPortalPath)) {
                    messages.Add($"--- {configPortalPath} から WebServiceUrl/暗号化キーを抽出");
                    // Unlike the customer site branch, a URL from a failed Portal extraction is
                    // not used; only a successful call can set the value. The keys and connection
                    // string it returns are discarded.
                    if (ExtractQlmSettingsFromPortalWebConfig(
                        configPortalPath, out var ekeyP, out var akeyP, out var connP,
                        out var wsurlP, out var emsgP)) {
                        if (!string.IsNullOrEmpty(wsurlP)) {
                            webServiceUrl = wsurlP;
                        }
                        messages.Add(emsgP);
                    }
                }
            }
            // WebServiceUrlが取得できていればURLを補正
            if (!string.IsNullOrEmpty(webServiceUrl)) {
                // Only URLs ending in AdeWebApi are passed to normalization, compared without
                // regard to case. The return value below depends solely on the connection string
                // and both keys, so a missing URL does not make extraction fail.
                if (webServiceUrl.EndsWith("AdeWebApi", StringComparison.OrdinalIgnoreCase)) {
                    webServiceUrl = NormalizeWebServiceUrl(webServiceUrl);
                    messages.Add($"--- Web サービス URL を補正しました。 {webServiceUrl}");
                }
            }

            // 必要な値がすべて抽出できたかを返却
            return !string.IsNullOrEmpty(connectionString) &&
                   !string.IsNullOrEmpty(communicationEncryptionKey) &&
                   !string.IsNullOrEmpty(adminEncryptionKey);
        }

        /// <summary>
        /// Portal 配下の AdeWebApi を指す Web サービス URL を
        /// ADE 配下の AdeWebApi を指す URL に置き換える。
        /// </summary>
        /// <param name="webServiceUrl">補正対象の Web サービス URL。</param>
        private static string NormalizeWebServiceUrl(string webServiceUrl)
        {
            // Null or empty input is returned as is. Example: a URL ending in /portal/adewebapi
            // passes the case-insensitive EndsWith test. The end-anchored pattern then matches,
            // and the result ends in /ADE/AdeWebApi while the host and any leading path are kept.
            if (!string.IsNullOrEmpty(webServiceUrl))
            {
                if (webServiceUrl.EndsWith("Portal/AdeWebApi", StringComparison.OrdinalIgnoreCase))
                {
                    webServiceUrl = Regex.Replace(webServiceUrl, "/Portal/AdeWebApi/$", "/ADE/AdeWebApi", RegexOptions.IgnoreCase);
                    webServiceUrl = Regex.Replace(webServiceUrl, "/Portal/AdeWebApi$", "/ADE/AdeWebApi", RegexOptions.IgnoreCase);
                }
            }
            return webServiceUrl;
        }

        /// <summary>
        /// 全アプリの appsettings.json に対し、抽出した接続文字列・暗号化キー・各 URL を
        /// 設定する（空の値はスキップ）。
        /// </summary>
        /// <param name="mainDirectory">検索ディレクトリ（例: Publish）。</param>
        /// <param name="connectionString">設定する接続文字列（空の場合はスキップ）。</param>
        /// <param name="communicationEncryptionKey">設定する通信暗号化キー（空の場合はスキップ）。</param>
        /// <param name="adminEncryptionKey">設定する管理パスワード暗号化キー（空の場合はスキップ）。</param>
        /// <param name="webServiceUrl">設定する Web サービス URL（空の場合はスキップ）。</param>
        /// <param name="messages">処理ログ。</param>
        /// <returns>成功で true。</returns>
        public static bool UpdateAllAppSettings(string mainDirectory,
                                string connectionString,
                                string communicationEncryptionKey,
                                string adminEncryptionKey,
                                string webServiceUrl,
                                out List<string> messages) {
            // success starts true and is only ever cleared. One failing file makes the overall
            // result false, while the remaining files are still processed.
            messages = new List<string>();
            var success = true;

            try {
                // origin is the last segment of mainDirectory. For a directory named Publish, the
                // API file receives the PathBase value LocalApps/Publish/API/appsettings.json.
                string origin = new DirectoryInfo(mainDirectory).Name;

                // The incoming connection string is replaced by StripConnectionStringEntry's
                // result before any file is touched, so every file below receives the same
                // processed value.
                connectionString = StripConnectionStringEntry(connectionString);

                var path1 = Path.Combine(mainDirectory, "QlmLicenseServer/appsettings.json");
                var p = $"LocalApps/{origin}/QlmLicenseServer/appsettings.json";
                // QlmLicenseServer には WebServiceUrl を設定しない
                if (!UpdateAppSettingsJsonFile(path1, p, connectionString, communicationEncryptionKey, adminEncryptionKey, string.Empty, messages)) success = false;

                var path2 = Path.Combine(mainDirectory, "API/appsettings.json");
                p = $"LocalApps/{origin}/API/appsettings.json";
                if (!UpdateAppSettingsJsonFile(path2, p, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages)) success = false;

                // ADE/appsettings.json is written by this call and then read again by the JWT
                // step. The JWT check therefore sees the values just written, and its own write
                // keeps them.
                var path3 = Path.Combine(mainDirectory, "ADE/appsettings.json");
                p = $"LocalApps/{origin}/ADE/appsettings.json";
                if (!UpdateAppSettingsJsonFile(path3, p, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages)) success = false;

                // ADE の既定 JWT 秘密鍵（プレースホルダー）は、
                // そのまま運用できないため安全なランダム値へ差し替える。
                if (!UpdateJwtSecretKeyIfRequired(path3, messages)) success = false;

                // Web サービスのベース URL から求めた URL を設定する。
                if (!UpdateBaseUrlAppSettings(Path.Combine(mainDirectory, "ADE/QlmLicenseServe/appsettings.json"), webServiceUrl, messages)) success = false;

                var path4 = Path.Combine(mainDirectory, "Portal/appsettings.json");
                p = $"LocalApps/{origin}/Portal/appsettings.json";
                if (!UpdateAppSettingsJsonFile(path4, p, connectionString, communicationEncryptionKey, adminEncryptionKey, webServiceUrl, messages)) success = false;

                return success;
            } catch (Exception ex) {
                // Exceptions not handled inside the helpers, such as DirectoryInfo rejecting the
                // path, stop the remaining files and yield false with only the exception text
                // logged.
                messages.Add($"--- {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 指定の appsettings.json に対し、入力された<br/>
        /// 設定値を指定ファイルパスのJSONに書き込む。
        /// </summary>
        /// <param name="appSettingsPath">更新対象の appsettings.json のパス。</param>
        /// <param name="pathBase">設定する PathBase 値。</param>
        /// <param name="connectionString">設定する接続文字列（空ならスキップ）。</param>
        /// <param name="communicationEncryptionKey">設定する通信暗号化キー（空ならスキップ）。</param>
        /// <param name="adminEncryptionKey">設定する管理パスワード暗号化キー（空ならスキップ）。</param>
        /// <param name="webServiceUrl">設定する Web サービス URL（空ならスキップ）。</param>
        /// <returns>成功で true（ファイルが無い、該当セクションが無い場合もスキップして true）。</returns>
        public static bool UpdateAppSettingsJsonFile(string appSettingsPath, string pathBase, string connectionString,
            string communicationEncryptionKey, string adminEncryptionKey, string webServiceUrl, List<string> messages) {

            // A mistyped path is reported only as a skip message, never as a failure. messages may
            // be null because every Add here is null-conditional.
            if (!File.Exists(appSettingsPath)) {
                messages?.Add($"--- {appSettingsPath} が存在しません。スキップします。");
                // ファイルが無いことはアプリ未インストールとして許容
                return true;
            }
            messages?.Add($"--- {appSettingsPath} を書き換えます。");

            try {
                var json = File.ReadAllText(appSettingsPath);

                // Comments and trailing commas are tolerated on read. The output is produced from
                // the node tree, though, so comments in the original file are not written back and
                // the file is reformatted with indentation.
                var docOptions = new JsonDocumentOptions {
                    CommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true,
                };
                var root = JsonNode.Parse(json, documentOptions: docOptions);
                // Parse returns null only when the whole document is the JSON literal null.
                // Malformed JSON throws instead and lands in the catch.
                if (root is null) {
                    messages?.Add($"--- {appSettingsPath} の内容が null でした。");
                    return false;
                }

                // datachanged decides whether the file is rewritten. SetJsonObjectValue returns
                // true on every call, so the file is written whenever at least one value was
                // non-empty and its target section existed, even if the stored text was already
                // equal.
                bool datachanged = false;

                /** ConnectionStringsをチェック **/
                if (!string.IsNullOrEmpty(connectionString)) {
                    // ConnectionStrings セクションをチェック
                    var cs = root["ConnectionStrings"];
                    // The connection string is written only into an existing ConnectionStrings
                    // object, under the QlmLicenseServer key. A missing section is skipped, while
                    // a section that is not an object makes AsObject throw and the method return
                    // false.
                    var csObj = cs?.AsObject();
                    if (csObj != null) {
                        var normalized = NormalizeConnectionString(connectionString);
                        if (SetJsonObjectValue(csObj, "QlmLicenseServer", normalized)) {
                            datachanged = true;
                        }
                    }
                }

                /** QlmSettings をチェック **/
                var qlmsettings = root["QlmSettings"];
                // Inside an existing QlmSettings object, each non-empty value is written and
                // absent keys are added. Empty values leave existing entries untouched, so an
                // empty URL keeps whatever WebServiceUrl the file already has.
                var qlm = qlmsettings?.AsObject();
                if (qlm != null) {
                    if (!string.IsNullOrEmpty(pathBase)) {
                        if (SetJsonObjectValue(qlm, "PathBase", pathBase)) {
                            datachanged = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(communicationEncryptionKey)) {
                        if (SetJsonObjectValue(qlm, "communicationEncryptionKey", communicationEncryptionKey)) {
                            datachanged = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(adminEncryptionKey)) {
                        if (SetJsonObjectValue(qlm, "AdminEncryptionKey", adminEncryptionKey)) {
                            datachanged = true;
                        }
                    }
                    if (!string.IsNullOrEmpty(webServiceUrl)) {
                        if (SetJsonObjectValue(qlm, "WebServiceUrl", webServiceUrl)) {
                            datachanged = true;
                        }
                    }
                }

                /** ルートをチェック **/
                if (!string.IsNullOrEmpty(webServiceUrl)) {
                    // 既存キーがあるときのみ反映（無いキーは新規追加しない）
                    var allowedHosts = root["AllowedHosts"];
                    // Only the host part of the URL is stored; for a service URL on host srv01
                    // with any scheme, port and path, AllowedHosts becomes srv01. A relative or
                    // malformed URL makes the Uri constructor throw, and only this one setting is
                    // skipped.
                    if (allowedHosts != null) {
                        try {
                            var uri = new Uri(webServiceUrl);
                            string hostValue = uri.Host;
                            if (SetJsonObjectValue(root.AsObject(), "AllowedHosts", hostValue)) {
                                datachanged = true;
                            }
                        } catch {
                            // URL が不正な場合はスキップ
                        }
                    }
                }

                /** 変更があったらファイルを書き込む **/
                if (datachanged) {
                    var outputPath = BuildBackupFilePath(appSettingsPath);
                    messages?.Add($"--- {outputPath} を更新します。");

                    var options = new JsonSerializerOptions { WriteIndented = true };
                    // The whole tree is serialized again. Existing keys keep their order, keys
                    // added above appear at the end of their object, and the original whitespace
                    // is replaced.
                    var outputJson = root.ToJsonString(options);
                    File.WriteAllText(appSettingsPath, outputJson);
                    messages?.Add($"--- {appSettingsPath} を更新しました。");
                }

                return true;
            } catch (Exception ex) {
                messages?.Add($"--- {appSettingsPath} の処理に失敗しました: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// ADE/appsettings.json 内の JwtBearer:SecretKey が
        /// 未設定または既定のプレースホルダーならば安全なランダム値へ
        /// 差し替える（他の値は変更しない）。
        /// </summary>
        /// <param name="appSettingsPath">ADE アプリの appsettings.json のパス。</param>
        /// <param name="messages">処理ログ。</param>
        /// <returns>成功で true（ファイル/セクションが無い、既定値ではない場合はスキップして true）。</returns>
        public static bool UpdateJwtSecretKeyIfRequired(string appSettingsPath, List<string> messages) {

            // A missing file is a successful skip, so the caller can run this even when ADE is not
            // installed.
            if (!File.Exists(appSettingsPath)) {
                messages?.Add($"--- {appSettingsPath} が存在しません。スキップします。");
                return true;
            }

            try {
                var json = File.ReadAllText(appSettingsPath);

                var docOptions = new JsonDocumentOptions {
                    CommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true,
                };
                var root = JsonNode.Parse(json, documentOptions: docOptions);
                if (root is null) {
                    messages?.Add($"--- {appSettingsPath} の内容が null でした。");
                    return false;
                }

                // A missing JwtBearer section returns true without writing. A JwtBearer value that
                // is not an object throws in AsObject and yields false.
                var jwtBearerProps = FindJsonValue(root.AsObject(), "JwtBearer")?.AsObject();
                if (jwtBearerProps is null) {
                    return true;
                }

                var jwtBearerPropsSecretKey = FindJsonValue(jwtBearerProps, "SecretKey");
                // GetValue<string> throws when SecretKey holds a number, boolean or object, which
                // ends in the catch with false. A missing key gives null and so counts as unset.
                var providedKey = jwtBearerPropsSecretKey?.GetValue<string>();
                // The key is kept when it has non-whitespace content and differs from the fixed
                // placeholder. The comparison is ordinal and case-sensitive, so the placeholder in
                // other casing is kept as is.
                if (!(string.IsNullOrWhiteSpace(providedKey) || string.Equals(providedKey, "AppleBanana", StringComparison.Ordinal))) {
                    return true;
                }
                // JWT 秘密鍵をランダム値へ設定
                var jwtKey = GenerateEncryptionKey();
                // The key is written under the existing spelling of SecretKey. The file is always
                // rewritten once a replacement is made, so a second run finds a real key and
                // leaves it alone.
                SetJsonObjectValue(jwtBearerProps, "SecretKey", jwtKey);
                var outputPath = BuildBackupFilePath(appSettingsPath);
                messages?.Add($"--- {outputPath} を更新します。");

                var options = new JsonSerializerOptions { WriteIndented = true };
                var outputJson = root.ToJsonString(options);

                File.WriteAllText(appSettingsPath, outputJson);
                messages?.Add($"--- {appSettingsPath} の JWT 秘密鍵を更新しました。");

                return true;
            } catch (Exception ex) {
                messages?.Add($"--- {appSettingsPath} の処理に失敗しました: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 暗号学的に安全な秘密鍵（Base64url）を生成する。
        /// </summary>
        private static string GenerateEncryptionKey() {
            // 48 random bytes give 384 bits. Because 48 is a multiple of 3, Base64 yields exactly
            // 64 characters with no padding, so TrimEnd removes nothing and the two swaps only
            // make the text URL-safe.
            var bytes = new byte[48];
            using (var rng = RandomNumberGenerator.Create()) {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        /// <summary>
        /// 指定の appsettings.json に対し、
        /// Web サービス URL から求めたベース URL を元にした各 URL を書き込む。
        /// </summary>
        /// <param name="appSettingsPath">更新対象の appsettings.json のパス。</param>
        /// <param name="webServiceUrl">ベース URL 抽出に用いる Web サービス URL。</param>
        /// <param name="messages">処理ログ。</param>
        private static bool UpdateBaseUrlAppSettings(string appSettingsPath, string webServiceUrl, List<string> messages) {

            if (!File.Exists(appSettingsPath)) {
                messages?.Add($"--- {appSettingsPath} が存在しません。スキップします。");
                return true;
            }
            messages?.Add($"--- {appSettingsPath} の URL を書き換えます。");

            try {
                string baseUrl = ExtractBaseUrlFromWebServiceUrl(webServiceUrl);
                // An empty base URL is logged and returned as success, so the other files' updates
                // and the overall result are unaffected.
                if (string.IsNullOrEmpty(baseUrl)) {
                    messages?.Add($"--- Webサービス URL を解析できないため URL 設定をスキップします。URL: {webServiceUrl}");
                    return true;
                }

                // Trailing slashes are removed before appending. A base with or without a final
                // slash yields the same ApiUrl, AdeUrl and PortalUrl, for example host/API rather
                // than host//API.
                baseUrl = baseUrl.TrimEnd('/');

                var root = JsonNode.Parse(File.ReadAllText(appSettingsPath));
                if (root is null) {
                    messages?.Add($"--- {appSettingsPath} の内容が null でした。");
                    return false;
                }

                // Unlike the other updaters, the three URL keys are added at the root even if the
                // file lacks them. A root that is not an object makes AsObject throw and returns
                // false.
                var rootObject = root.AsObject();
                bool datachanged = false;

                string apiUrl = baseUrl + "/API";
                if (SetJsonObjectValue(rootObject, "ApiUrl", apiUrl)) {
                    datachanged = true;
                }
                string adeUrl = baseUrl + "/ADE";
                if (SetJsonObjectValue(rootObject, "AdeUrl", adeUrl)) {
                    datachanged = true;
                }
                string portalUrl = baseUrl + "/Portal";
                if (SetJsonObjectValue(rootObject, "PortalUrl", portalUrl)) {
                    datachanged = true;
                }

                string corsOrigin = baseUrl;
                // Cors is optional and skipped when absent. When present it must be an object,
                // otherwise AsObject throws and the method returns false.
                var corsNode = FindJsonValue(rootObject, "Cors");
                if (corsNode != null) {
                    var cors = corsNode.AsObject();
                    if (cors != null) {
                        if (SetJsonObjectValue(cors, "$values[2]", corsOrigin)) {
                            datachanged = true;
                        }
                        if (SetJsonObjectValue(cors, "$values[3]", corsOrigin)) {
                            datachanged = true;
                        }
                    }
                }

                /** ファイルに書き込む **/
                if (datachanged) {
                    var outputPath = BuildBackupFilePath(appSettingsPath);
                    messages?.Add($"--- {outputPath} を更新します。");

                    var options = new JsonSerializerOptions { WriteIndented = true };
                    var outputJson = root.ToJsonString(options);
                    File.WriteAllText(appSettingsPath, outputJson);
                    messages?.Add($"--- {appSettingsPath} を更新しました。");
                }

                return true;
            } catch (Exception ex) {
                messages?.Add($"--- {appSettingsPath} の処理に失敗しました: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 値を Json ノードに設定する。
        /// 大文字小文字だけが異なる既存キーがあればそのキー名で上書きし、無ければ追加する。
        /// </summary>
        /// <param name="jsonObject">辞書に見立てた JsonObject（ネストには未対応）。</param>
        /// <param name="keyName">対象キー名。</param>
        /// <param name="value">設定する文字列。</param>
        /// <returns>常に true。</returns>
        private static bool SetJsonObjectValue(JsonObject jsonObject, String keyName, String value) {
            // oldValue holds the matching existing key name, not its value. The first key equal to
            // keyName under an ordinal case-insensitive comparison wins.
            String oldValue = null;
            var oldJsonNode = JsonValue.Create(value);
            // 大文字小文字を区別せずに既存キーを探す
            foreach (var kv in jsonObject) {

                // keyName is used as one property name with no path parsing, so only direct
                // children of jsonObject are matched. Example: with an existing key pathbase,
                // setting PathBase replaces the value under pathbase and adds no second key.
                if (String.Equals(kv.Key, keyName, StringComparison.OrdinalIgnoreCase)) {
                    oldValue = kv.Key;
                    break;
                }
            }
            // 保存のため値を更新する
            if (oldValue is null) {
                // Assigning through the indexer replaces the old node in place and keeps the key's
                // position, while a new key is appended at the end. The method returns true
                // whether or not the stored value actually changed.
                jsonObject[keyName] = oldJsonNode;
            } else {
                jsonObject[oldValue] = oldJsonNode;
            }
            return true;
        }
    }
}
