/*
 * Decides whether a stored or supplied license key is usable by having the QlmLicense validate it
 * and mapping the resulting status bit flags to a yes/no answer. ValidateLicenseAtStartup reads
 * keys from the license store, caches the non-empty ones and hands them to ValidateLicense.
 * ValidateLicense records evaluation details and whether activation is still needed, which callers
 * then read through the properties. Version rules set through the constructors or properties
 * decide how one status flag is treated.
 */
using System;

namespace QlmLicenseLib;

public class QlmFloatingLicenseValidator {
    private QlmLicense qlmLicense;
    private string storedActivationKey;
    private string storedComputerKey;
    private bool isEvaluation;
    private bool evaluationExpired;
    /// <summary>
    /// Stays -1 unless the last validation found a usable evaluation.
    /// </summary>
    private int evaluationRemainingDays = -1;
    private VersionHandling versionHandling;
    /// <summary>
    /// -1 marks a required version as unset.
    /// </summary>
    private int requiredMajorVersion = -1;
    private int requiredMinorVersion = -1;

    public QlmFloatingLicenseValidator(QlmLicense license) {
        qlmLicense = license;
    }

    public QlmFloatingLicenseValidator(QlmLicense license, bool allowDifferentVersions) {
        qlmLicense = license;
        versionHandling = allowDifferentVersions switch {
            false => VersionHandling.Standard,
            true => VersionHandling.AllowAnyVersion
        };
    }

    public QlmFloatingLicenseValidator(QlmLicense license, VersionHandling versionHandling, int majorVersion,
        int minorVersion) {
        qlmLicense = license;
        this.versionHandling = versionHandling;
        requiredMajorVersion = majorVersion;
        requiredMinorVersion = minorVersion;
    }

    public bool ValidateLicenseAtStartup(string computerID, ref bool needsActivation, ref string returnMsg) {
        var s1 = string.Empty;
        var s2 = string.Empty;

        returnMsg = string.Empty;
        needsActivation = false;
        qlmLicense.ReadKeys(ref s1, ref s2);

        // Only non-empty reads replace the cached keys, so a key cached earlier survives an empty
        // read.
        if (false == String.IsNullOrEmpty(s1))
            storedActivationKey = s1;
        if (false == String.IsNullOrEmpty(s2))
            storedComputerKey = s2;

        return ValidateLicense(storedActivationKey, storedComputerKey, computerID, ref needsActivation, ref returnMsg);
    }

    public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation,
        ref string returnMsg) {
        var s = default(string);
        var b1 = false;
        needsActivation = false;
        isEvaluation = false;
        evaluationExpired = false;
        evaluationRemainingDays = -1;
        // The computer key takes precedence over the activation key.
        if (true == String.IsNullOrEmpty(computerKey))
            s = activationKey;
        else
            s = computerKey;

        // With neither key present, returns false and leaves the license untouched.
        if (true == String.IsNullOrEmpty(s))
            return false;

        returnMsg = qlmLicense.ValidateLicenseEx(s, computerID);

        int v = (Int32)qlmLicense.GetStatus();
        // The checks run in order and the first match decides, so any of these four flags rejects
        // the license before the version or evaluation checks run. A status that matches nothing
        // stays false.
        if (MatchesStatus(v, 8) ||
            MatchesStatus(v, 16) ||
            MatchesStatus(v, 256) ||
            MatchesStatus(v, 128)) {
            b1 = false;
        }
        else if (MatchesStatus(v, 32)) {
            // Under AllowOlderVersion, a 2.1 license passes a 2.0 requirement and a 1.9 license
            // fails. Standard handling, or an unset required version, rejects.
            if (versionHandling == VersionHandling.AllowAnyVersion)
                b1 = true;
            else if (versionHandling == VersionHandling.AllowOlderVersion && requiredMajorVersion != -1 &&
                     requiredMinorVersion != -1) {
                var v1 = new Version(requiredMajorVersion, requiredMinorVersion);
                b1 = new Version(qlmLicense.MajorVersion, qlmLicense.MinorVersion) >= v1 ? true : false;
            }
            else
                b1 = false;
        }
        else if (MatchesStatus(v, 4)) {
            isEvaluation = true;
            if (MatchesStatus(v, 64)) {
                b1 = false;
                evaluationExpired = true;
            }
            else {
                b1 = true;
                evaluationRemainingDays = qlmLicense.DaysLeft;
            }
        }
        else if (MatchesStatus(v, 2)) {
            b1 = true;
        }

        // Activation is flagged only for a license that passed and whose type counts as an
        // activation license.
        if (b1 && qlmLicense.IsActivationLicense(qlmLicense.LicenseType))
            needsActivation = true;

        return b1;
    }

    public void DeleteKeys() {
        qlmLicense.DeleteKeys();
    }

    public string ActivationKey => storedActivationKey;

    public string ComputerKey => storedComputerKey;

    public bool IsEvaluation => isEvaluation;

    public bool EvaluationExpired => evaluationExpired;

    public int EvaluationRemainingDays => evaluationRemainingDays;

    public QlmLicense QlmLicense {
        get => qlmLicense;
        set => qlmLicense = value;
    }

    public bool AllowDifferentVersions {
        // AllowOlderVersion reads as false here.
        get => versionHandling == VersionHandling.AllowAnyVersion;
        set => versionHandling = value switch {
            false => VersionHandling.Standard,
            true => VersionHandling.AllowAnyVersion
        };
    }

    public int MajorVersion {
        get => requiredMajorVersion;
        set => requiredMajorVersion = value;
    }

    public int MinorVersion {
        get => requiredMinorVersion;
        set => requiredMinorVersion = value;
    }

    public enum VersionHandling {
        Standard,
        AllowAnyVersion,
        AllowOlderVersion
    }

    /// <summary>
    /// True when every bit of nVal2 is set in nVal1, or every bit of nVal1 lies within nVal2. For
    /// example, 12 &amp; 8 is 8, which equals nVal2, so 12 matches 8.
    /// </summary>
    private bool MatchesStatus(int nVal1, int nVal2) {
        if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            return true;

        return false;
    }
}
