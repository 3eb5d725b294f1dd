// Written for part 010: the wizard's deactivation and floating-licence event arguments and its reference count,
// which no file declares; their fields are the ones the wizard sets (OnQlmDeactivate, OnQlmRegisterFloatingLicense:
// the status there is a yes/no) and reads. Activation's arguments are QlmActivationControl.ActivateEventArgs.
using System;

namespace DorleNor.v10
{
    public class DeactivateEventArgs : EventArgs
    {
        public string activationKey;
        public string computerKey;
        public string computerID;
        public bool status;
        public string message;
    }

    public class RegisterFloatingLicenseEventArgs : EventArgs
    {
        public string activationKey;
        public string computerKey;
        public string computerID;
        public bool status;
        public string message;
    }

    /// <summary>How many times the wizard has handed out a value (an e-mail, user name or key).</summary>
    public class ReferenceCount
    {
        public int Count;
    }
}
