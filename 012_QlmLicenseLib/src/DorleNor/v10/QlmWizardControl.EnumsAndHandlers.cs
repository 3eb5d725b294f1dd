using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Media;
using System.Windows.Forms;

namespace DorleNor.v10
{
    /// <summary>
    /// Quick License Manager wizard control.
    /// </summary>
    public partial class QlmWizardControl : UserControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Day zero of the OLE Automation date scale, the basis that DateTime.ToOADate and
        /// DateTime.FromOADate use. A stored value of 1.0 maps to 31 December 1899, and 45000.5
        /// maps to noon on the 45000th day after this epoch. Keeping it static gives every control
        /// instance the same reference point.
        /// </summary>
        static DateTime oleAutomationEpoch = new DateTime(1899, 12, 30);

        /// <summary>
        /// NotSet is 0, so a new or unassigned value reads as "not specified" and not as Online or
        /// Offline.
        /// </summary>
        public enum EConnectionStatus
        {
            /// <summary>
            /// Application is working Online
            /// </summary>
            Online = 1,
            /// <summary>
            /// Application is working Offline
            /// </summary>
            Offline = 2,
            /// <summary>
            /// Connection status was not specified by application
            /// </summary>
            NotSet = 0
        }

        /// <summary>
        /// Privacy consent status enumerator
        /// </summary>
        public enum EPrivacyConsentStatus
        {
            /// <summary>
            /// consent was accepted
            /// </summary>
            Accepted = 1,

            /// <summary>
            /// consent was declined
            /// </summary>
            Refused = 2,

            /// <summary>
            /// consent was not published/shown
            /// </summary>
            Published = 4,

            /// <summary>
            /// consent status was not set
            /// </summary>
            NotSet = 0
        }

        /// <summary>
        /// Never is 0, so an unassigned EShowButton field defaults to hiding the button.
        /// </summary>
        public enum EShowButton
        {
            /// <summary>
            /// Never show button
            /// </summary>
            Never = 0,

            /// <summary>
            /// Always show button
            /// </summary>
            Always = 1,

            /// <summary>
            /// Trial only - always show trial button
            /// </summary>
            Trial = 2
        }

        /// <summary>
        /// Supported user interface languages
        /// </summary>
        public enum ESupportedLocales
        {
            /// <summary>
            /// Unset value
            /// </summary>
            none = 0,

            /// <summary>
            /// English
            /// </summary>
            en = 1,

            /// <summary>
            /// German
            /// </summary>
            de = 2,

            /// <summary>
            /// Spanish
            /// </summary>
            es = 3,

            /// <summary>
            /// French
            /// </summary>
            fr = 4,

            /// <summary>
            /// Italian
            /// </summary>
            it = 5,

            /// <summary>
            /// Japanese
            /// </summary>
            ja = 6,

            /// <summary>
            /// Portuguese
            /// </summary>
            pt = 7,

            /// <summary>
            /// Swedish
            /// </summary>
            sv = 8,
        }

        /// <summary>
        /// NotSet is -1 rather than 0, so default(EUserRegistrationPageVisibility) is Never, which
        /// skips the page, and not "to be calculated". A field that is never assigned therefore
        /// hides the page unless it is set to NotSet explicitly. The values 1, 2 and 4 are distinct
        /// bits, but the type has no [Flags] attribute, so combined values such as Trial |
        /// TryButton (6) get no named meaning from this enum.
        /// </summary>
        public enum EUserRegistrationPageVisibility
        {
            /// <summary>
            /// To be calculated
            /// </summary>
            NotSet = -1,

            /// <summary>
            /// Skip entire page
            /// </summary>
            Never = 0,

            /// <summary>
            /// Always Show entire page
            /// </summary>
            Always = 1,

            /// <summary>
            /// Show Page when in trial state
            /// </summary>
            Trial = 2,

            /// <summary>
            /// Show only The Try Button
            /// </summary>
            TryButton = 4
        }

        /// <summary>
        /// Activate special handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void QlmActivateHandler(object sender, QlmActivationControl.ActivateEventArgs args);

        /// <summary>
        /// Buy Now handler
        /// </summary>
        public delegate void QlmBuyNowHandler();

        /// <summary>
        /// Cancel button handler
        /// </summary>
        public delegate void QlmCancelHandler();

        /// <summary>
        /// Close button handler
        /// </summary>
        public delegate void QlmCloseHandler();

        /// <summary>
        /// Deactivate special handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void QlmDeactivateHandler(object sender, DeactivateEventArgs args);

        /// <summary>
        /// Default EULA handler
        /// </summary>
        public delegate void QlmEULAHandler();

        /// <summary>
        /// Get Computer Key Handler
        /// </summary>
        public delegate void QlmHowToGetComputerKeyHandler();

        /// <summary>
        /// Register Floating License handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void QlmRegisterFloatingLicenseHandler(object sender, RegisterFloatingLicenseEventArgs args);

        /// <summary>
        /// Try button handler
        /// </summary>
        public delegate void QlmTryHandler();
    }
}
