/*
 * Part of QlmLicense that holds settings for server-side validation and redirect caching, and
 * static helpers for hosted-server detection and license key comparison. It also classifies the
 * machine as physical or virtual and runs a timed asynchronous ping. In the ping, PingStateMachine
 * builds a PingRequestContext, runs its FillPingResponse on a worker task and races that task
 * against a cancellation timer. It always hands back the context's PingData, holding the server
 * reply or a timeout or error text. Delegates for the offline-period-exceeded event and its native
 * StdCall callback close the file.
 */
using System;
using System.Configuration;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using QlmAuthentication;
using QlmAspService;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {

    /// <summary>
    /// Optional path to the product properties file.
    /// </summary>
    public string ProductPropertiesFilePath { get => productPropertiesFilePath; set => productPropertiesFilePath = value; }

    /// <summary>
    /// Writes an Information-level entry through MessageLogger under the given event ID and module.
    /// </summary>
    public static void LogInfo(int eventID, string module, string message)
    {
      MessageLogger.LogMessage(EventLogEntryType.Information, eventID, module, message);
    }

    public static string[] HostedServers => hostedServers;

    /// <summary>
    /// This string defines the product features a floating license grants access to,
    /// When enabled, only combination of floating licenses granting access to the same feature set can be used.
    /// The sequence of labels is irrelevant, just make sure that valid license covers all entries in this string
    /// </summary>
    public string LicenseBindingPerFeature { get => licenseBindingPerFeature; set => licenseBindingPerFeature = value; }

    /// <summary>
    /// Gets or sets whether the license web service uses license server redirects.
    /// </summary>
    public bool EnableLicenseServerRedirectCaching
    {
      get
      {
        // No local field backs this property, so the setting lives on the web service object held
        // by wsUtils and is shared with anything else using it.
        return wsUtils.QlmLicenseWebService.UseRedirect;
      }
      set
      {
        wsUtils.QlmLicenseWebService.UseRedirect = value;
      }
    }

    /// <summary>
    /// The number of seconds to wait between each layered validation round trip.
    /// Setting the frequency to be too low will generate alot of round trips and can possibly slow down the client app.
    /// </summary>
    public int MaxServerSideValidationFrequency
    {
      get
      {
        return maxServerSideValidationFrequency;
      }
      set
      {
        maxServerSideValidationFrequency = value;
      }
    }

    /// <summary>
    /// When true, calls will automatically check if round trip to the server is required depending on the 
    /// MaxServerSideValidationFrequency property.
    /// </summary>
    public bool EnforceServerSideValidationFrequency
    {
      get
      {
        return enforceServerSideValidationFrequency;
      }
      set
      {
        enforceServerSideValidationFrequency = value;
      }
    }

    /// <summary>
    /// A null or empty URL gives false. Otherwise the URL's host is checked, ignoring case, for any
    /// hostedServers entry as a substring, so an entry matches anywhere within a longer host name.
    /// A string that is not an absolute URI makes the Uri constructor throw.
    /// </summary>
    public static bool IsBratelorHostedServer(string serverUrl)
    {
      if (!string.IsNullOrEmpty(serverUrl))
      {
        string serverName = new Uri(serverUrl).Host;
        for (var i = 0; i < HostedServers.Length; i++)
        {
          if (serverName.ContainsNoCase(hostedServers[i]))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Two null-or-empty keys are equal, while only one empty key makes them unequal. Otherwise
    /// FloatingLicenseCode is stripped from both keys before they are neutralized and compared
    /// ignoring case, so the floating and plain forms of one key compare equal.
    /// </summary>
    public static bool AreLicenseKeysEqual(string key1, string key2)
    {
      bool bRet = false;
      if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2))
      {
        bRet = true;
      }
      else if (!string.IsNullOrEmpty(key1) && !string.IsNullOrEmpty(key2))
      {
        key1 = QlmStringFunctions.NeutralizeString(key1.Replace(QlmLicense.FloatingLicenseCode, ""));
        key2 = QlmStringFunctions.NeutralizeString(key2.Replace(QlmLicense.FloatingLicenseCode, ""));
        bRet = key1.CompareNoCase(key2) == 0;
      }
      return bRet;
    }

    /// <summary>
    /// Caches the result: the hardware query runs only while myComputerType is still None. A
    /// detected HDD serial number means Physical, and none means Virtual.
    /// </summary>
    private EComputerType DetermineComputerType()
    {
      if (myComputerType == EComputerType.None)
      {
        QlmHardware hdds = QlmHardware.GetHardwareIDs();
        myComputerType = QlmHardware.ContainsHDDSerialNumber(hdds) ? EComputerType.Physical : EComputerType.Virtual;
      }
      return myComputerType;
    }

    internal sealed class PingRequestContext
    {
      public QlmLicense Owner;
      public string WebServiceUrl;
      public PingData PingResponse;

      public PingRequestContext()
      {
      }

      internal void FillPingResponse()
      {
        // Fields of PingResponse go by ref, so PingRunner writes the reply and server date
        // straight into this context's PingData.
        PingRunner.Run(Owner, WebServiceUrl, ref PingResponse.response, ref PingResponse.serverDate);
      }
    }
    /// <summary>
    /// Drives the ping task through State: 0 while suspended on the awaiter and -2 once finished.
    /// Builder turns the outcome into a Task&lt;PingData&gt;.
    /// </summary>
    private sealed class PingStateMachine : IAsyncStateMachine
    {
      public int State;
      public AsyncTaskMethodBuilder<PingData> Builder;
      public string Url;
      public int Timeout2;
      public QlmLicense Owner;

      private PingRequestContext Context;

      private CancellationTokenSource Cancellation;

      private Exception LastError;

      private ConfiguredTaskAwaitable.ConfiguredTaskAwaiter Awaiter;

      void IAsyncStateMachine.MoveNext()
      {
        ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter = default(ConfiguredTaskAwaitable.ConfiguredTaskAwaiter);
        ConfiguredTaskAwaitable task = default(ConfiguredTaskAwaitable);
        PingStateMachine stateMachine = default(PingStateMachine);
        int num = State;
        PingData result;
        try
        {
          // Any State other than 0 is a first entry. It creates the context and a token source
          // that cancels itself after Timeout2 milliseconds.
          if (num != 0)
          {
            Context = new PingRequestContext();
            Context.Owner = Owner;
            Cancellation = new CancellationTokenSource();
            Cancellation.CancelAfter(Timeout2);
            Context.WebServiceUrl = Url;
            Context.PingResponse = new PingData
            {
              webServiceUrl = Context.WebServiceUrl,
              response = "",
              serverDate = DateTime.MinValue
            };
          }
          try
          {
            if (num != 0)
            {
              // The infinite delay completes only when the timer cancels the shared token. WhenAny
              // then picks it, and Unwrap makes the await throw OperationCanceledException. If the
              // worker finishes first, its own completion or exception comes through instead.
              task = Task.WhenAny(Task.Run(Context.FillPingResponse, Cancellation.Token), Task.Delay(System.Threading.Timeout.Infinite, Cancellation.Token)).Unwrap().ConfigureAwait(false);
              awaiter = task.GetAwaiter();
              if (!awaiter.IsCompleted)
              {
                // Not yet complete: the machine saves the awaiter, sets State to 0 and registers
                // itself as the continuation, and the next MoveNext resumes in the else branch.
                State = num = 0;
                Awaiter = awaiter;
                stateMachine = this;
                Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                return;
              }
            }
            else
            {
              awaiter = Awaiter;
              Awaiter = default(ConfiguredTaskAwaitable.ConfiguredTaskAwaiter);
              State = num = -1;
            }
            awaiter.GetResult();
          }
          catch (OperationCanceledException)
          {
            // A cancelled token means the timer fired, so with Timeout2 = 5000 the response reads
            // "...(5000 milliseconds)". A cancellation from any other source gets the string-table
            // message.
            CancellationToken token = Cancellation.Token;
            if (token.IsCancellationRequested)
            {
              Context.PingResponse.response = $"Timeout exceeded while waiting for server ({Timeout2} milliseconds)";
            }
            else
            {
              Context.PingResponse.response = StringTable.Lookup(122059);
            }
            Context.PingResponse.serverDate = DateTime.MinValue;
          }
          catch (Exception ex2)
          {
            // Other failures are kept in LastError and folded into the response text. A serverDate
            // of DateTime.MinValue marks every failed ping.
            LastError = ex2;
            Context.PingResponse.response = "PING_SERVER_UNEXPECTED EXCEPTION: " + LastError.SmartExceptionMessage();
            Context.PingResponse.serverDate = DateTime.MinValue;
          }
          result = Context.PingResponse;
        }
        catch (Exception exception)
        {
          // Reached only by exceptions outside the inner try, such as during setup. The task
          // faults instead of returning PingData.
          State = -2;
          Context = null;
          Cancellation?.Dispose();
          Cancellation = null;
          Builder.SetException(exception);
          return;
        }
        // Timeouts and errors also complete successfully here, so callers must read response and
        // serverDate to tell a real reply from a failure.
        State = -2;
        Context = null;
        Cancellation?.Dispose();
        Cancellation = null;
        Builder.SetResult(result);
      }

      [DebuggerHidden]
      void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
      {
      }
    }
    public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

    /// <summary>
    /// Native form of the offline-period callback: StdCall, with the event arguments passed by
    /// reference.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

    internal delegate IntPtr NativeHandleGetter();
  }
}
