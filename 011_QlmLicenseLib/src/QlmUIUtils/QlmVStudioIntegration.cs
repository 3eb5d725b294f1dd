/*
 * Enables and disables Visual Studio integration for the install under baseFolder, building every
 * path from baseFolder plus string-table entries. Enabling first runs InstallerRunner.Run, which
 * fills a set of per-version IsBool flags by reference. The same flags then pass to
 * IntegrationInstaller.Install and finally to IntegrationCleaner.Clean, so these calls must stay
 * in that order. Disabling edits two add-in entries in user-based and administrator-based settings
 * files. Both methods log exceptions to IsApp.m_evtLog instead of rethrowing them.
 */
using IsUtils;
using IsVisualStudios;
using System;
using System.Collections.Generic;
using System.IO;

namespace QlmUIUtils
{
    public class QlmVStudioIntegration
    {
        private const string sxn = "QlmVStudioIntegration";

        //**********************************************************************
        public static void EnableVisualStudioIntegration(string baseFolder)
        {
            // The flags start as IsNotSet and are later shared by ref, so each call sees whatever
            // the previous call left in them.
            string strVisualStudioVersion31 = "";
            IsBool isOldIntegration = IsBool.IsNotSet;
            IsBool isVS2012 = IsBool.IsNotSet;
            IsBool isVS2013 = IsBool.IsNotSet;
            IsBool isVS2015 = IsBool.IsNotSet;
            IsBool isVS2017 = IsBool.IsNotSet;
            IsBool isVS2019 = IsBool.IsNotSet;
            IsBool isVS2022 = IsBool.IsNotSet;
            IsBool isVS2026 = IsBool.IsNotSet;
            IsBool isVS2010 = IsBool.IsNotSet;
            string strPackageFile31 = "";
            List<string> strCodeFolder = null;
            string strMessage = null;

            // The outer try guards the whole sequence, and its finally writes the closing log
            // entry whether the method returns normally or after an error.
            try
            {
                InfoLogger.Write(IsApp.m_evtLog, StringTable.Lookup(31181), 15, StringTable.Lookup(31110));

                strPackageFile31 = "";
                strVisualStudioVersion31 = "";
                strCodeFolder = ListFactory.Create(3);
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31129));
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31719));
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31661));
                isOldIntegration = IsBool.IsNotSet;
                isVS2010 = IsBool.IsNotSet;
                isVS2012 = IsBool.IsNotSet;
                isVS2013 = IsBool.IsNotSet;
                isVS2015 = IsBool.IsNotSet;
                isVS2017 = IsBool.IsNotSet;
                isVS2019 = IsBool.IsNotSet;
                isVS2022 = IsBool.IsNotSet;
                isVS2026 = IsBool.IsNotSet;
                // The package path and the three-entry code folder list are both handed to
                // IntegrationInstaller.Install below.
                strPackageFile31 = PathCombiner.Combine(baseFolder, StringTable.Lookup(31694));
                strVisualStudioVersion31 = StringTable.Lookup(30836);
                ListClearer.Clear(strCodeFolder);
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31129));
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31719));
                ListAdder.Add(strCodeFolder, StringTable.Lookup(31661));

                // This inner try keeps a failure in Run or Install from skipping the cleanup: the
                // exception is logged with its own event id and execution continues to
                // IntegrationCleaner.Clean.
                try
                {
                    isOldIntegration = IsBool.IsNotSet;
                    isVS2010 = IsBool.IsNotSet;

                    // Run receives DotNet4 and every version flag by ref, and may also set
                    // strMessage.
                    InstallerRunner.Run(
                        VisualStudioIntegration.DotNetVersion.DotNet4,
                        ref isOldIntegration, ref isVS2010, ref isVS2012, ref isVS2013, ref isVS2015, ref isVS2017, ref isVS2019, ref isVS2022, ref isVS2026,
                        ref strMessage);

                    // A message is written to the event log only when Run produced a non-empty
                    // one.
                    if (!StringChecks.IsNullOrEmpty(strMessage))
                    {
                        EventLogWriter2.Write(IsApp.m_evtLog, strMessage, 21045, StringTable.Lookup(31110));
                    }

                    // install new integration
                    IntegrationInstaller.Install(
                        strVisualStudioVersion31, VisualStudioIntegration.DotNetVersion.DotNet4, strPackageFile31, strCodeFolder, true,
                        ref isOldIntegration, ref isVS2010, ref isVS2012, ref isVS2013, ref isVS2015, ref isVS2017, ref isVS2019, ref isVS2022, ref isVS2026);
                }
                catch (Exception ex)
                {
                    ErrorLogger3.Write(IsApp.m_evtLog, ex, StringTable.Lookup(31354), 21030, StringTable.Lookup(31110));
                }

                // Clean receives only the flags from 2013 onward, with the values left by Run and
                // Install. If the inner try failed early, some of these may still be IsNotSet.
                IntegrationCleaner.Clean(
                    PathCombiner.Combine(baseFolder, StringTable.Lookup(32435)),
                    ref isVS2013, ref isVS2015, ref isVS2017, ref isVS2019, ref isVS2022, ref isVS2026);
                // The finally block still runs after this return, so the closing log entry is
                // always written.
                return;
            }
            catch (Exception ex)
            {
                // This catch is reached only by errors outside the inner try, such as a failure
                // while building the paths or in Clean.
                ErrorLogger3.Write(IsApp.m_evtLog, ex, StringTable.Lookup(31354), 21005, StringTable.Lookup(31110));
                return;
            }
            finally
            {
                InfoLogger.Write(IsApp.m_evtLog, StringTable.Lookup(32409), 21020, StringTable.Lookup(31110));
            }
        }

        //**********************************************************************
        public static void DisableVisualStudioIntegration(string baseFolder)
        {
            // The two path variables are reused: the first pair serves the first add-in entry and
            // the second pair serves the other.
            string strOldUserBasedFiles;
            string strOldAdministratorBasedFiles = null;

            try
            {
                strOldUserBasedFiles = PathCombiner.Combine(baseFolder, StringTable.Lookup(27511));
                strOldAdministratorBasedFiles = PathCombiner.Combine(baseFolder, StringTable.Lookup(27821));

                string strAddinFile = StringTable.Lookup(27670);
                // Each add-in name is applied to the user-based file first, then to the
                // administrator-based file.
                SettingsFileEditor.Edit(strAddinFile, strOldUserBasedFiles);
                SettingsFileEditor.Edit(strAddinFile, strOldAdministratorBasedFiles);

                strOldUserBasedFiles = PathCombiner.Combine(baseFolder, StringTable.Lookup(27792));
                strOldAdministratorBasedFiles = PathCombiner.Combine(baseFolder, StringTable.Lookup(27256));

                string strOtherAddinFile = StringTable.Lookup(27440);
                SettingsFileEditor.Edit(strOtherAddinFile, strOldUserBasedFiles);
                SettingsFileEditor.Edit(strOtherAddinFile, strOldAdministratorBasedFiles);
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining edits. For example, if the first Edit throws,
                // none of the other three edits is attempted.
                ErrorLogger3.Write(IsApp.m_evtLog, ex, StringTable.Lookup(26432), 21010, StringTable.Lookup(26370));
            }
        }
    }
}
