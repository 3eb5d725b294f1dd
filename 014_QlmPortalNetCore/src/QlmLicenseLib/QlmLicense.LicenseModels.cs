/*
 * Clamps and applies the settings of a periodic server-validation timer, maps license models to
 * activation license types, and provides predicates that classify models and types. Setting
 * QlmTimerFrequency or QlmTimerDelayStart to a new value rebuilds the timer through
 * SetQlmTimerState. That method reads those two backing fields plus validateOnServer, so the
 * fields must hold their final values before the rebuild. The two Get...FromLicenseModel methods
 * work the same way: an exact "2.x" engine version keeps each model distinct, and any other
 * version folds the models into node-locked or trial. Each instance predicate forwards to a static
 * twin, so callers without an instance can classify as well.
 */
using System;
using System.Diagnostics;
using System.Threading;
using QlmLicenseLib;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Frequency is in minutes, since SetQlmTimerState multiplies it by 60,000 to get milliseconds;
    /// a value of -1 means no timer is created.
    /// </summary>
    public int QlmTimerFrequency
    {
        get
        {
        return qlmTimerFrequency;
        }
        set
        {
            // For the hosted server with real connectivity, anything below
            // minTimerFrequencyHostedServers is raised to it; this branch has no -1 exemption, so
            // -1 is compared like any other value.
            if (IsBratelorHostedServer(DefaultWebServiceUrl) && SimulateNoConnectivity == false)
            {
                if (value < minTimerFrequencyHostedServers)
                {
                    value = minTimerFrequencyHostedServers;
                }
            }
            else if (value < 60)
            {
                // Outside the hosted branch, values under 60 become 60 unless connectivity is
                // simulated or the value is -1; for example 15 becomes 60, -1 stays -1, and while
                // simulating 15 stays 15.
                if (SimulateNoConnectivity == false && value != -1)
                {
                    value = 60;
                }
            }

            // Rebuilding only on a real change avoids restarting the timer's countdown when the
            // same value is assigned again.
            if (value != qlmTimerFrequency)
            {
                qlmTimerFrequency = value;
                SetQlmTimerState();
            }

        }
    }

    /// <summary>
    /// Delay before the first timer tick, in minutes; unlike the frequency it is not clamped and is
    /// used as given.
    /// </summary>
    public int QlmTimerDelayStart
    {
        get
        {
        return qlmTimerDelayStart;
        }
        set
        {
            if (value != qlmTimerDelayStart)
            {
                qlmTimerDelayStart = value;
                SetQlmTimerState();
            }
        }
    }

    /// <summary>
    /// Tears down any existing timer, then starts a new one only when the frequency is not -1 and
    /// validateOnServer is true; otherwise no new timer is created.
    /// </summary>
    private void SetQlmTimerState()
    {
        if (qlmTimer != null)
        {
            try
            {
                // Errors from disposing are swallowed so that a new timer can still be created.
                qlmTimer.Dispose();
            }
            catch { }
        }

        try
        {
            if (qlmTimerFrequency != -1)
            {
                if (validateOnServer == true)
                {
                    // Minutes become milliseconds: a delay of 2 and a frequency of 60 give a first
                    // tick after 120000 ms and then one every 3600000 ms.
                    int num = qlmTimerDelayStart * 60 * 1000;
                    int num2 = qlmTimerFrequency * 60 * 1000;
                    LogEvent("DataEventMgr", "QlmTimer Configuration", TraceLevel.Info.ToString(), $"Start Delay = {num}ms - Frequency = {num2}ms (Frequency {qlmTimerFrequency})");
                    // The instance itself is passed as the callback state, and QlmTimerEvent runs
                    // on a thread pool thread, not on the caller's thread.
                    qlmTimer = new Timer(QlmTimerEvent, this, num, num2);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as the Timer constructor rejecting a negative interval, is logged
            // with the minute values and leaves no new timer running.
            LogEvent("SetQlmTimerState", "Error", TraceLevel.Info.ToString(), $"Start Delay = {qlmTimerDelayStart} minute(s) - Frequency = {qlmTimerFrequency} (Error = {ex.Message})");
        }
    }

    /// <summary>
    /// Returns a license-key activation type for the model; the initial UnknownValidation value is
    /// always overwritten because every switch path, including default, assigns result.
    /// </summary>
    public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
    {
        ELicenseType result = ELicenseType.ProductActivationUnknownValidation;
        // Only the exact string "2.x" selects the detailed mapping; null, "2.X" or any other
        // version falls through to the collapsed mapping below.
        if (engineVersion == "2.x")
        {
            switch (licenseModel)
            {
                case ELicenseModel.PerpetualLicense:
                    result = ELicenseType.ProductActivationLicenseKeyNodeLocked;
                    break;
                case ELicenseModel.SubscriptionLicense:
                    result = ELicenseType.ProductActivationLicenseKeyKeyUpdates;
                    break;
                case ELicenseModel.TrialLicense:
                    result = ELicenseType.ProductActivationLicenseKeyTrial;
                    break;
                case ELicenseModel.FloatingLicense:
                    result = ELicenseType.ProductActivationLicenseKeyFloating;
                    break;
                case ELicenseModel.SubscriptionFloatingLicense:
                    result = ELicenseType.ProductActivationLicenseKeyKeyUpdatesFloating;
                    break;
                case ELicenseModel.TrialFloatingLicense:
                    result = ELicenseType.ProductActivationLicenseKeyTrialFloating;
                    break;
                case ELicenseModel.FloatingCloudLicense:
                    result = ELicenseType.ProductActivationLicenseKeyFloatingCloud;
                    break;
                case ELicenseModel.SubscriptionFloatingCloudLicense:
                    result = ELicenseType.ProductActivationLicenseKeyKeyUpdatesFloatingCloud;
                    break;
                case ELicenseModel.TrialFloatingCloudLicense:
                    result = ELicenseType.ProductActivationLicenseKeyTrialFloatingCloud;
                    break;
                default:
                    result = ELicenseType.ProductActivationLicenseKeyNodeLocked;
                    break;
            }
        }
        else
        {
            // Collapsed mapping: permanent models become node-locked and every trial or
            // subscription model becomes trial, so SubscriptionFloatingCloudLicense, for example,
            // yields ProductActivationLicenseKeyTrial.
            switch (licenseModel)
            {
                case ELicenseModel.PerpetualLicense:
                case ELicenseModel.FloatingLicense:
                case ELicenseModel.FloatingCloudLicense:
                    result = ELicenseType.ProductActivationLicenseKeyNodeLocked;
                    break;
                case ELicenseModel.TrialLicense:
                case ELicenseModel.SubscriptionLicense:
                case ELicenseModel.TrialFloatingLicense:
                case ELicenseModel.SubscriptionFloatingLicense:
                case ELicenseModel.TrialFloatingCloudLicense:
                case ELicenseModel.SubscriptionFloatingCloudLicense:
                    result = ELicenseType.ProductActivationLicenseKeyTrial;
                    break;
                // Unlisted models default to node-locked here, whereas the computer-key method
                // defaults to trial.
                default:
                    result = ELicenseType.ProductActivationLicenseKeyNodeLocked;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Mirrors GetActivationLicenseTypeFromLicenseModel with computer-key types, so the two need
    /// matching cases when models are added; only the non-2.x default differs.
    /// </summary>
    public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
    {
        ELicenseType result = ELicenseType.ProductActivationComputerKeyUnknownValidation;
        if (engineVersion == "2.x")
        {
            switch (licenseModel)
            {
                case ELicenseModel.PerpetualLicense:
                    result = ELicenseType.ProductActivationComputerKeyNodeLocked;
                    break;
                case ELicenseModel.SubscriptionLicense:
                    result = ELicenseType.ProductActivationComputerKeyKeyUpdates;
                    break;
                case ELicenseModel.TrialLicense:
                    result = ELicenseType.ProductActivationComputerKeyTrial;
                    break;
                case ELicenseModel.FloatingLicense:
                    result = ELicenseType.ProductActivationComputerKeyFloating;
                    break;
                case ELicenseModel.SubscriptionFloatingLicense:
                    result = ELicenseType.ProductActivationComputerKeyKeyUpdatesFloating;
                    break;
                case ELicenseModel.TrialFloatingLicense:
                    result = ELicenseType.ProductActivationComputerKeyTrialFloating;
                    break;
                case ELicenseModel.FloatingCloudLicense:
                    result = ELicenseType.ProductActivationComputerKeyFloatingCloud;
                    break;
                case ELicenseModel.SubscriptionFloatingCloudLicense:
                    result = ELicenseType.ProductActivationComputerKeyKeyUpdatesFloatingCloud;
                    break;
                case ELicenseModel.TrialFloatingCloudLicense:
                    result = ELicenseType.ProductActivationComputerKeyTrialFloatingCloud;
                    break;
                default:
                    result = ELicenseType.ProductActivationComputerKeyNodeLocked;
                    break;
            }
        }
        else
        {
            switch (licenseModel)
            {
                case ELicenseModel.PerpetualLicense:
                case ELicenseModel.FloatingLicense:
                case ELicenseModel.FloatingCloudLicense:
                    result = ELicenseType.ProductActivationComputerKeyNodeLocked;
                    break;
                case ELicenseModel.TrialLicense:
                case ELicenseModel.SubscriptionLicense:
                case ELicenseModel.TrialFloatingLicense:
                case ELicenseModel.SubscriptionFloatingLicense:
                case ELicenseModel.TrialFloatingCloudLicense:
                case ELicenseModel.SubscriptionFloatingCloudLicense:
                    result = ELicenseType.ProductActivationComputerKeyTrial;
                    break;
                // Unlisted models map to trial here, not to node-locked as in the license-key
                // method.
                default:
                    result = ELicenseType.ProductActivationComputerKeyTrial;
                    break;
            }
        }

        return result;
    }

    public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
    {
        return IsLicenseModelTrialLicense(licenseModel);
    }

    /// <summary>
    /// The trial, subscription and permanent checks each match three models, and together they
    /// cover all nine models named in this file without overlap.
    /// </summary>
    public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.TrialLicense || licenseModel == ELicenseModel.TrialFloatingLicense || licenseModel == ELicenseModel.TrialFloatingCloudLicense;
    }

    public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
    {
        return IsLicenseModelSubscriptionLicense(licenseModel);
    }

    public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.SubscriptionLicense || licenseModel == ELicenseModel.SubscriptionFloatingLicense || licenseModel == ELicenseModel.SubscriptionFloatingCloudLicense;
    }

    public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
    {
        return IsLicenseModelPermanentLicense(licenseModel);
    }

    public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.PerpetualLicense || licenseModel == ELicenseModel.FloatingLicense || licenseModel == ELicenseModel.FloatingCloudLicense;
    }

    public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
    {
        return IsLicenseModelCloudLicense(licenseModel);
    }

    /// <summary>
    /// The cloud and floating checks don't overlap: FloatingCloudLicense counts as cloud, but
    /// IsLicenseModelFloatingLicense returns false for it.
    /// </summary>
    public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.TrialFloatingCloudLicense || licenseModel == ELicenseModel.SubscriptionFloatingCloudLicense || licenseModel == ELicenseModel.FloatingCloudLicense;
    }

    public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
    {
        return IsLicenseModelFloatingLicense(licenseModel);
    }

    public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
    {
        return licenseModel == ELicenseModel.TrialFloatingLicense || licenseModel == ELicenseModel.FloatingLicense || licenseModel == ELicenseModel.SubscriptionFloatingLicense;
    }

    public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
    {
        return IsLicenseTypeCloudLicense(licenseType);
    }

    /// <summary>
    /// Matches the six floating-cloud types, covering the license-key and computer-key forms of the
    /// plain, trial and subscription variants.
    /// </summary>
    public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
    {
        return licenseType == ELicenseType.ProductActivationLicenseKeyFloatingCloud || licenseType == ELicenseType.ProductActivationComputerKeyFloatingCloud || licenseType == ELicenseType.ProductActivationComputerKeyTrialFloatingCloud || licenseType == ELicenseType.ProductActivationComputerKeyKeyUpdatesFloatingCloud || licenseType == ELicenseType.ProductActivationLicenseKeyTrialFloatingCloud || licenseType == ELicenseType.ProductActivationLicenseKeyKeyUpdatesFloatingCloud;
    }

    public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
    {
        return IsLicenseTypeTrialLicense(licenseType);
    }

    /// <summary>
    /// Both UnknownValidation types count as trial, so a type that was never resolved to a specific
    /// model is handled under trial rules.
    /// </summary>
    public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
    {
        return licenseType == ELicenseType.ProductActivationUnknownValidation || licenseType == ELicenseType.ProductActivationComputerKeyTrialFloatingCloud || licenseType == ELicenseType.ProductActivationLicenseKeyTrialFloatingCloud || licenseType == ELicenseType.ProductActivationComputerKeyTrial || licenseType == ELicenseType.ProductActivationComputerKeyTrialFloating || licenseType == ELicenseType.ProductActivationLicenseKeyTrialFloating || licenseType == ELicenseType.ProductActivationComputerKeyUnknownValidation || licenseType == ELicenseType.ProductActivationLicenseKeyTrial;
    }

    public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
    {
        return IsLicenseTypeSubscriptionLicense(licenseType);
    }

    /// <summary>
    /// Subscription types are the KeyUpdates ones, in license-key and computer-key form, each as
    /// plain, floating and floating-cloud.
    /// </summary>
    public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
    {
        return licenseType == ELicenseType.ProductActivationLicenseKeyKeyUpdates || licenseType == ELicenseType.ProductActivationLicenseKeyKeyUpdatesFloating || licenseType == ELicenseType.ProductActivationComputerKeyKeyUpdatesFloatingCloud || licenseType == ELicenseType.ProductActivationLicenseKeyKeyUpdatesFloatingCloud || licenseType == ELicenseType.ProductActivationComputerKeyKeyUpdates || licenseType == ELicenseType.ProductActivationComputerKeyKeyUpdatesFloating;
    }

    /// <summary>
    /// Instance wrapper over the static IsLicenseKeyCloudLicense, following the same pattern as the
    /// other predicate pairs here.
    /// </summary>
    public bool IsLicenseKeyACloudLicense(string licenseKey)
    {
        return IsLicenseKeyCloudLicense(licenseKey);
    }
}
