/*
 * Turns an integration on or off for files under a caller-supplied base folder, and catches and
 * event-logs every exception instead of throwing it. Enabling threads nine tri-state flags by ref
 * through three calls in order: first VisualStudioSettingsReader.blmu, then
 * IntegrationInstaller.blmw, then IntegrationSettingsUpdater.blmy. Each call can see values the
 * previous ones left. Disabling passes two resource entries to ConfigFileEditor.blna, each against
 * two paths under the base folder.
 */
using System;

using System.IO;
using System.Collections.Generic;

using IsUtils;
using IsVisualStudios;

namespace QlmUIUtils
{
    public class QlmVStudioIntegration
    {
        private const string ClassName = "QlmVStudioIntegration";
        public static void EnableVisualStudioIntegration(string baseFolder)
        {
            try
            {
                EventLogWriter2.appn(IsApp.m_evtLog, ResourceStrings.GetMessage(314194), 15, ResourceStrings.GetMessage(314272));

                string logPath = string.Empty, libPath = string.Empty, errMsg = null;
                // The list is filled here and then cleared and refilled with the same three
                // strings at 38-41, so the installer receives exactly those three options.
                List<string> customOptions = ListFactory2.blmq(3);
                customOptions.Add(ResourceStrings.GetMessage(325877));
                customOptions.Add(ResourceStrings.GetMessage(314294));
                customOptions.Add(ResourceStrings.GetMessage(325914));
                // Every flag starts as IsNotSet. Any flag still IsNotSet after the reader call
                // reaches the installer and updater unchanged.
                IsBool b32 = IsBool.IsNotSet;
                IsBool b64 = IsBool.IsNotSet;
                IsBool pub = IsBool.IsNotSet;
                IsBool dll = IsBool.IsNotSet;
                IsBool useStdName = IsBool.IsNotSet;
                IsBool proj = IsBool.IsNotSet;
                IsBool gpv = IsBool.IsNotSet;
                IsBool ns = IsBool.IsNotSet;
                IsBool extra = IsBool.IsNotSet;

                logPath = Path.Combine(baseFolder, ResourceStrings.GetMessage(324041));
                libPath = ResourceStrings.GetMessage(325931);
                customOptions.Clear();
                customOptions.Add(ResourceStrings.GetMessage(325877));
                customOptions.Add(ResourceStrings.GetMessage(314294));
                customOptions.Add(ResourceStrings.GetMessage(325914));

                // This inner catch keeps a failure in the reader or installer from skipping the
                // updater call at 63. That call still runs with whatever flag values were set
                // before the exception.
                try
                {
                    b32 = IsBool.IsNotSet;
                    b64 = IsBool.IsNotSet;
                    VisualStudioSettingsReader.blmu(
                        IsVisualStudios.VisualStudioIntegration.DotNetVersion.DotNet4,
                        ref b32, ref b64, ref pub, ref dll, ref useStdName, ref proj, ref gpv, ref ns, ref extra, ref errMsg);
                    // errMsg starts null and is filled by the reader through ref. A warning with
                    // id 21045 is logged only when StringChecker.apvn returns false for it.
                    if (!StringChecker.apvn(errMsg))
                    {
                        EventLogWarner.appx(IsApp.m_evtLog, errMsg, 21045, ResourceStrings.GetMessage(314272));
                    }
                    IntegrationInstaller.blmw(libPath,
                        IsVisualStudios.VisualStudioIntegration.DotNetVersion.DotNet4, logPath, customOptions,
                            true, ref b32, ref b64, ref pub, ref dll, ref useStdName, ref proj, ref gpv, ref ns, ref extra);
                }
                catch (Exception exc)
                {
                    EventLogWriter3.aprt(IsApp.m_evtLog, exc, ResourceStrings.GetMessage(325943), 21030, ResourceStrings.GetMessage(314272));
                }

                // Only six of the nine flags reach this call. b32, b64 and pub stop at the
                // installer.
                IntegrationSettingsUpdater.blmy(
                    Path.Combine(baseFolder, ResourceStrings.GetMessage(325984)),
                        ref dll, ref useStdName, ref proj, ref gpv, ref ns, ref extra);
            }
            catch (Exception exc)
            {
                EventLogWriter3.aprt(IsApp.m_evtLog, exc, ResourceStrings.GetMessage(325943), 21005, ResourceStrings.GetMessage(314272));
            }
            finally
            {
                // Runs on success and after either catch, so every start entry logged at 19 is
                // paired with this closing entry.
                EventLogWriter2.appn(IsApp.m_evtLog, ResourceStrings.GetMessage(326042), 21020, ResourceStrings.GetMessage(314272));
            }
        }
        public static void DisableVisualStudioIntegration(string baseFolder)
        {
            try
            {
                string firstPath = Path.Combine(baseFolder, ResourceStrings.GetMessage(326123));
                string secondPath = Path.Combine(baseFolder, ResourceStrings.GetMessage(326213));
                string entry = ResourceStrings.GetMessage(326400);
                // Each entry is applied to both paths in turn. An exception at any of these four
                // calls skips the remaining ones and is logged once with id 21010.
                ConfigFileEditor.blna(entry, firstPath);
                ConfigFileEditor.blna(entry, secondPath);

                firstPath = Path.Combine(baseFolder, ResourceStrings.GetMessage(320697));
                secondPath = Path.Combine(baseFolder, ResourceStrings.GetMessage(326417));
                entry = ResourceStrings.GetMessage(326206);
                ConfigFileEditor.blna(entry, firstPath);
                ConfigFileEditor.blna(entry, secondPath);
            }
            catch (Exception exc)
            {
                EventLogWriter3.aprt(IsApp.m_evtLog, exc, ResourceStrings.GetMessage(320725), 21010, ResourceStrings.GetMessage(320918));
            }
        }
    }
}
