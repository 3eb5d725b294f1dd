/*
 * Gives the wizard control five events whose add and remove accessors update their backing
 * delegate fields with a lock-free compare-and-swap loop. It also gives a set of OnQlm methods
 * with the standard EventHandler signature that raise the stored delegates. Most raisers call a
 * parameterless delegate. The activate and deactivate raisers first copy the control's shared
 * fields (computer key, computer ID, activation key, status) into an event-args object and pass it
 * with the sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress;
using QlmLicenseLib;

namespace DorleNor.v10
{
	public partial class QlmWizardControl : UserControl, ISupportInitialize
	{
        public event QlmCancelHandler QlmCancel
        {
            add
            {
                QlmCancelHandler priorHandler;
                QlmCancelHandler newHandler;
                // Reads the current list, builds a new combined list, and stores it only if the
                // field still holds the list that was read. If another thread changed the field
                // meanwhile, CompareExchange returns that other value and the loop retries with
                // the fresh list, so no concurrent subscription is lost.
                do
                {
                    priorHandler = this.cancelHandler;
                    // Combining with a null prior list yields just the new handler, so the first
                    // subscriber needs no special case.
                    newHandler = (QlmCancelHandler)Delegate.Combine(priorHandler, value);
                } while (Interlocked.CompareExchange(ref cancelHandler, newHandler, priorHandler) != priorHandler);
            }
            remove
            {
                QlmCancelHandler priorHandler;
                QlmCancelHandler newHandler;
                // Same retry loop as add, so a removal racing with an add cannot overwrite it.
                do
                {
                    priorHandler = this.cancelHandler;
                    // Removing the only subscribed handler yields null, which the raisers below
                    // treat as having no subscribers. Removing a handler that is not in the list
                    // leaves the list as it was.
                    newHandler = (QlmCancelHandler)Delegate.Remove(priorHandler, value);
                } while (Interlocked.CompareExchange(ref cancelHandler, newHandler, priorHandler) != priorHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as QlmCancel, applied to eulaHandler.
        /// </summary>
        public event QlmEULAHandler QlmEULAEvent
        {
            add
            {
                QlmEULAHandler priorHandler;
                QlmEULAHandler newHandler;
                do
                {
                    priorHandler = this.eulaHandler;
                    newHandler = (QlmEULAHandler)Delegate.Combine(priorHandler, value);
                } while (Interlocked.CompareExchange(ref eulaHandler, newHandler, priorHandler) != priorHandler);
            }
            remove
            {
                QlmEULAHandler priorHandler;
                QlmEULAHandler newHandler;
                do
                {
                    priorHandler = this.eulaHandler;
                    newHandler = (QlmEULAHandler)Delegate.Remove(priorHandler, value);
                } while (Interlocked.CompareExchange(ref eulaHandler, newHandler, priorHandler) != priorHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to activateHandler, which OnQlmActivate invokes
        /// with built event arguments.
        /// </summary>
        public event QlmActivateHandler QlmActivate
        {
            add
            {
                QlmActivateHandler priorHandler;
                QlmActivateHandler newHandler;
                do
                {
                    priorHandler = this.activateHandler;
                    newHandler = (QlmActivateHandler)Delegate.Combine(priorHandler, value);
                } while (Interlocked.CompareExchange(ref activateHandler, newHandler, priorHandler) != priorHandler);
            }
            remove
            {
                QlmActivateHandler priorHandler;
                QlmActivateHandler newHandler;
                do
                {
                    priorHandler = this.activateHandler;
                    newHandler = (QlmActivateHandler)Delegate.Remove(priorHandler, value);
                } while (Interlocked.CompareExchange(ref activateHandler, newHandler, priorHandler) != priorHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to deactivateHandler.
        /// </summary>
        public event QlmDeactivateHandler QlmDeactivate
        {
            add
            {
                QlmDeactivateHandler priorHandler;
                QlmDeactivateHandler newHandler;
                do
                {
                    priorHandler = this.deactivateHandler;
                    newHandler = (QlmDeactivateHandler)Delegate.Combine(priorHandler, value);
                } while (Interlocked.CompareExchange(ref deactivateHandler, newHandler, priorHandler) != priorHandler);
            }
            remove
            {
                QlmDeactivateHandler priorHandler;
                QlmDeactivateHandler newHandler;
                do
                {
                    priorHandler = this.deactivateHandler;
                    newHandler = (QlmDeactivateHandler)Delegate.Remove(priorHandler, value);
                } while (Interlocked.CompareExchange(ref deactivateHandler, newHandler, priorHandler) != priorHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to registerFloatingHandler; no raiser in this
        /// file invokes it.
        /// </summary>
        public event QlmRegisterFloatingLicenseHandler QlmRegisterFloatingLicense
        {
            add
            {
                QlmRegisterFloatingLicenseHandler priorHandler;
                QlmRegisterFloatingLicenseHandler newHandler;
                do
                {
                    priorHandler = this.registerFloatingHandler;
                    newHandler = (QlmRegisterFloatingLicenseHandler)Delegate.Combine(priorHandler, value);
                } while (Interlocked.CompareExchange(ref registerFloatingHandler, newHandler, priorHandler) != priorHandler);
            }
            remove
            {
                QlmRegisterFloatingLicenseHandler priorHandler;
                QlmRegisterFloatingLicenseHandler newHandler;
                do
                {
                    priorHandler = this.registerFloatingHandler;
                    newHandler = (QlmRegisterFloatingLicenseHandler)Delegate.Remove(priorHandler, value);
                } while (Interlocked.CompareExchange(ref registerFloatingHandler, newHandler, priorHandler) != priorHandler);
            }
        }

        public void OnQlmCancel(object sender, System.EventArgs e)
        {
            // Does nothing when no handler is subscribed.
            if (this.cancelHandler != null)
                (this.cancelHandler)();
        }

        public void OnQlmClose(object sender, System.EventArgs e)
        {
            if (this.closeHandler != null)
            {
                (this.closeHandler)();
                // Clearing the field after the call makes the close notification fire once. Later
                // calls do nothing until a handler is assigned again.
                closeHandler = null;
            }
        }

        public void OnQlmTry(object sender, System.EventArgs e)
        {
            if (this.tryHandler != null)
                (this.tryHandler)();
        }

        public void OnQlmHowToGetComputerKey(object sender, System.EventArgs e)
        {
            if (this.computerKeyHelpHandler != null)
                (this.computerKeyHelpHandler)();
        }

        public void OnQlmEULA(object sender, System.EventArgs e)
        {
            if (this.eulaHandler != null)
                (this.eulaHandler)();
        }

        public void OnQlmBuyNow(object sender, System.EventArgs e)
        {
            if (this.buyNowHandler != null)
                (this.buyNowHandler)();
        }

        public void OnQlmActivate(object sender, System.EventArgs e)
        {
            if (this.activateHandler != null)
            {
                // Arguments are built only when someone is listening, so no snapshot is taken
                // otherwise.
                QlmActivationControl.ActivateEventArgs evt = new QlmActivationControl.ActivateEventArgs();
                evt.computerKey = computerKey;
                // The message is whatever text the online activation page's label shows at the
                // moment of raising.
                evt.message = onlineActivationPage.messageLabel.Text;
                // A stored status of 1 is cast straight to ELicenseStatus. Any other value defers
                // to the license object. If license is null and the status is not 1, status is not
                // assigned here.
                if (licenseStatus == 1)
                    evt.status = (ELicenseStatus)(licenseStatus);
                else
                    if (license != null)
                        evt.status = license.GetStatus();
                evt.computerID = computerID;
                evt.activationKey = activationKey;
                (this.activateHandler)(sender, evt);
            }
        }

        public void OnQlmDeactivate(object sender, System.EventArgs e)
        {
            if (this.deactivateHandler != null)
            {
                DeactivateEventArgs evt = new DeactivateEventArgs();
                evt.computerKey = computerKey;
                // The message is the last key input rather than label text, and the status is the
                // IsActivated value, not an ELicenseStatus.
                evt.message = lastKeyInput;
                evt.status = IsActivated;
                evt.computerID = computerID;
                evt.activationKey = activationKey;
                (this.deactivateHandler)(sender, evt);
            }
        }
	}
}
