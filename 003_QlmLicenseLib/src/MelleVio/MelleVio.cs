namespace MelleVio
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    /// <summary>
    ///Errors codes for a license
    ///</summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum ELicenseStatus
    {
        
        /// <summary>
        ///No license key created for product
        ///</summary>
        EKeyNotFound = 0,
        
        /// <summary>
        ///Permanent license
        ///</summary>
        EKeyPermanent = 2,
        
        /// <summary>
        ///Evaluation license key
        ///</summary>
        EKeyDemo = 4,
        
        /// <summary>
        ///License key is invalid
        ///</summary>
        EKeyInvalid = 8,
        
        /// <summary>
        ///License key not for this product
        ///</summary>
        EKeyProductInvalid = 0x10,
        
        /// <summary>
        ///License key version is invalid
        ///</summary>
        EKeyVersionInvalid = 0x20,
        
        /// <summary>
        ///License key has expired
        ///</summary>
        EKeyExpired = 0x40,
        
        /// <summary>
        ///License key was tampered with
        ///</summary>
        EKeyTampered = 0x80,
        
        /// <summary>
        ///License key not for this machine
        ///</summary>
        EKeyMachineInvalid = 0x100,
        
        /// <summary>
        ///License key needs activation
        ///</summary>
        EKeyNeedsActivation = 0x200,
        
        /// <summary>
        ///Exceeded allowed instances for this license
        ///</summary>
        EKeyExceededAllowedInstances = 0x400,
        
        /// <summary>
        ///License key was revoked
        ///</summary>
        EKeyRevoked = 0x800,
        
        EKeyLocalTamperDetected = EKeyTampered,
        
        EKeyPlatformNotSupported = 0x2000,

        // Status bits of keys that this site does not activate (read by 009 QlmAutoActivation).
        ServerLocking = 0x4000,
        ServerV3 = 0x8000,
        ConsumerAndValidation = 0x10000,
        ConsumerSite = 0x20000,
        ConsumerValidation = 0x40000,
        // Named by the licence server's validation (002 QlmLicenseServiceRest.KeyValidation.cs); no copy gives their values.
        EKeyUnknown = 0x80000,
        License_ValidationLibError = 0x100000,
        License_ComputerIDNotRegistered = 0x200000,
        License_EOL = 0x400000,
        EKeyOutOfSeats = 0x800000,
    }
    
    /// <summary>
    ///Types of licenses available
    ///</summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum ELicenseType
    {
        
        /// <summary>
        ///Permanent generic license
        ///</summary>
        PermanentGeneric = 71,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        Generic = 71,
        
        /// <summary>
        ///Evaluation generic license
        ///</summary>
        EvaluationGeneric = 69,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        Evaluation = 69,
        
        /// <summary>
        ///Permanent activation license
        ///</summary>
        PermanentActivation = 65,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        Activation = 65,
        
        /// <summary>
        ///Permanent ComputerName bound license
        ///</summary>
        PermanentComputerName = 67,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        ComputerName = 67,
        
        /// <summary>
        ///Evaluation ComputerName bound license
        ///</summary>
        EvaluationComputerName = 68,
        
        /// <summary>
        ///Evaluation/trial internet/phone activation license
        ///</summary>
        TrialActivation = 66,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        EvaluationActivation = 66,
        
        /// <summary>
        ///Subscription internet/phone activation license
        ///</summary>
        SubscriptionActivation = 70,
        
        /// <summary>
        ///Permanent ComputerKey bound license
        ///</summary>
        PermanentComputerKey = 85,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        PermanentUserDefined = 85,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        UserDefined = 85,
        
        /// <summary>
        ///Evaluation ComputerKey bound license
        ///</summary>
        TrialComputerKey = 86,
        
        /// <summary>
        ///Legacy Mode only
        ///</summary>
        EvaluationUserDefined = 86,
        
        /// <summary>
        ///Subscription ComputerKey bound license
        ///</summary>
        SubscriptionComputerKey = 74,
        
        /// <summary>
        ///Permanent floating activation license
        ///</summary>
        PermanentFloatingActivation = 75,
        
        /// <summary>
        ///Evaluation floating activation license
        ///</summary>
        TrialFloatingActivation = 76,
        
        /// <summary>
        ///Subscription floating activation license
        ///</summary>
        SubscriptionFloatingActivation = 77,
        
        /// <summary>
        ///Permanent floating computer key license
        ///</summary>
        PermanentFloatingComputerKey = 78,
        
        /// <summary>
        ///Evaluation floating computer key license
        ///</summary>
        TrialFloatingComputerKey = 80,
        
        /// <summary>
        ///Subscription floating computer key license
        ///</summary>
        SubscriptionFloatingComputerKey = 81,
        
        /// <summary>
        ///Permanent cloud activation license
        ///</summary>
        PermanentCloudActivation = 82,
        
        /// <summary>
        ///Evaluation cloud activation license
        ///</summary>
        TrialCloudActivation = 83,
        
        /// <summary>
        ///Subscription cloud activation license
        ///</summary>
        SubscriptionCloudActivation = 84,
        
        /// <summary>
        ///Permanent cloud computer key license
        ///</summary>
        PermanentCloudComputerKey = 87,
        
        /// <summary>
        ///Evaluation cloud computer key license
        ///</summary>
        TrialCloudComputerKey = 88,
        
        /// <summary>
        ///Subscription cloud computer key license
        ///</summary>
        SubscriptionCloudComputerKey = 89,
        
        Undefined = 0,
        
        Trial = 69,
        
        TrialComputerName = 68,
        
        EvaluationComputerKey = 86,
        
        EvaluationSessionActivation = 72,
        
        AnnualActivation = 70,
        
        AnnualComputerKey = 74,
        
        AnnualFloatingActivation = 77,
        
        AnnualFloatingComputerKey = 81,
        
        AnnualCloudActivation = 84,
        
        AnnualCloudComputerKey = 89,
    }
}
