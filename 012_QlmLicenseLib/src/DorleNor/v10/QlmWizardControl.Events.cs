/*
 * Exposes six public events on the wizard control, each backed by its own delegate field, whose
 * add and remove accessors share one lock-free pattern. Each accessor reads the field, builds a
 * new delegate with the handler combined in or removed, and publishes it with
 * Interlocked.CompareExchange only if the field still holds what was read. If another thread
 * changed the field in between, the loop retries from the value it got back, so concurrent
 * subscribers never overwrite each other's handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

#pragma warning disable IDE1006 // Naming Styles

namespace DorleNor.v10;

public partial class QlmWizardControl : UserControl, ISupportInitialize
{
    /// <summary>
    /// Subscribing the same handler twice lists it twice, so it runs twice; one removal takes out
    /// only its last occurrence.
    /// </summary>
    public event QlmTryHandler QlmTry
    {
        add
        {
            // Read once; later passes use the value CompareExchange returns instead of rereading
            // the field.
            var obj = tryHandler;
            while (true)
            {
                var previous = obj;
                // Combine returns value alone when previous is null, and previous unchanged when
                // value is null, so adding null changes nothing.
                var updated = (QlmTryHandler)Delegate.Combine(previous, value);
                // Stores updated only if tryHandler still references previous, and returns what
                // the field held before the call either way.
                obj = System.Threading.Interlocked.CompareExchange(ref tryHandler, updated, previous);
                // The object casts force a reference check, because delegate equality compares
                // invocation lists and would count an equal but different delegate stored by
                // another thread as success. Example: this thread reads null to add H2 while
                // another stores H1; the exchange returns H1, the check fails, and the next pass
                // combines H1 with H2.
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = tryHandler;
            while (true)
            {
                var previous = obj;
                // Remove returns previous unchanged when value is not listed, and null once the
                // last handler is removed.
                var updated = (QlmTryHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref tryHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Same add and remove loop as QlmTry, over howToGetComputerKeyHandler.
    /// </summary>
    public event QlmHowToGetComputerKeyHandler QlmHowToGetComputerKey
    {
        add
        {
            var obj = howToGetComputerKeyHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmHowToGetComputerKeyHandler)Delegate.Combine(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(
                    ref howToGetComputerKeyHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = howToGetComputerKeyHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmHowToGetComputerKeyHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(
                    ref howToGetComputerKeyHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern over eulaHandler; each event has its own field, so a retry on one never touches
    /// another.
    /// </summary>
    public event QlmEULAHandler QlmEULAEvent
    {
        add
        {
            var obj = eulaHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmEULAHandler)Delegate.Combine(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref eulaHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = eulaHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmEULAHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref eulaHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern over cancelHandler.
    /// </summary>
    public event QlmCancelHandler QlmCancel
    {
        add
        {
            var obj = cancelHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmCancelHandler)Delegate.Combine(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref cancelHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = cancelHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmCancelHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref cancelHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern over activateHandler.
    /// </summary>
    public event QlmActivateHandler QlmActivate
    {
        add
        {
            var obj = activateHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmActivateHandler)Delegate.Combine(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(
                    ref activateHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = activateHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmActivateHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(ref activateHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern over deactivateHandler.
    /// </summary>
    public event QlmDeactivateHandler QlmDeactivate
    {
        add
        {
            var obj = deactivateHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmDeactivateHandler)Delegate.Combine(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(
                    ref deactivateHandler, updated, previous);
                if ((object)obj != (object)previous) continue;
                return;
            }
        }

        remove
        {
            var obj = deactivateHandler;
            while (true)
            {
                var previous = obj;
                var updated = (QlmDeactivateHandler)Delegate.Remove(previous, value);
                obj = System.Threading.Interlocked.CompareExchange(
                    ref deactivateHandler, updated, previous);
                // The loop exits only after a successful swap and has no retry limit; under
                // contention it repeats until its read is current.
                if ((object)obj != (object)previous) continue;
                return;
            }
        }
    }
}
