/*
 * Raises three notifications (MetadataChanged, Closed and Expunged) and runs an asynchronous
 * reader that parses one tokenized server response. Each event keeps its handlers in a field that
 * is updated by a compare-and-swap retry loop, so subscribing and unsubscribing need no lock. The
 * On... methods read that field once before raising the event. ExecuteCommandStateMachine reads
 * three tokens in order and checks the first two. The third token picks a bracketed fetch, end of
 * line, or the rest of the line as the response text, and the text and connection are then handed
 * to the notifier. Dispose sets alml and calls ExceptionLogger.cgek with a null exception; the
 * state machine calls the same method with an exception it caught.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Diagnostics;
using System.Net.Security;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Security.Authentication;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace MailKit.Net.Imap
{
    internal partial class ImapEventNotifier :System.IDisposable
    {
        /// <summary>
        /// The add and remove accessors never lock. Each reads metadataChangedHandler, builds a new
        /// handler list, and publishes it only if the field still holds the value it read.
        /// </summary>
        public event System.EventHandler<MetadataChangedEventArgs> MetadataChanged
          {
            add
              {
                System.EventHandler<MetadataChangedEventArgs> original, current, combined;
                current =metadataChangedHandler;
                do
                  {
                    original =current;
                    // The new list is built from the snapshot in original, not from the live
                    // field, so the swap below can detect another thread's change made meanwhile.
                    combined =(System.EventHandler<MetadataChangedEventArgs>)DelegateCombiner.aury(original,value);
                    // CompareExchange returns the value the field held. If that differs from
                    // original, another add or remove won the race, and the loop rebuilds from
                    // that newer value so neither change is lost.
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<MetadataChangedEventArgs>>(ref metadataChangedHandler,combined,original);
                  }
                while(original !=current);
              }
            remove
              {
                System.EventHandler<MetadataChangedEventArgs> original, current, reduced;
                current =metadataChangedHandler;
                do
                  {
                    original =current;
                    // Removal uses the same retry loop with DelegateRemover.ausa. A handler that
                    // was never added still goes through one successful swap.
                    reduced =(System.EventHandler<MetadataChangedEventArgs>)DelegateRemover.ausa(original,value);
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<MetadataChangedEventArgs>>(ref metadataChangedHandler,reduced,original);
                  }
                while(original !=current);
              }
          }
        /// <summary>
        /// Raises MetadataChanged with event args built from the given metadata by
        /// SingletonHolder0055.carm; nothing is built when nobody is subscribed.
        /// </summary>
        internal void OnMetadataChanged(Metadata metadata)
          {
            System.EventHandler<MetadataChangedEventArgs> handler;
            // Reading the field into a local once means that a concurrent remove that empties it
            // cannot leave a null between the check and the call.
            handler =metadataChangedHandler;
            if(handler ==null)
                return;
            SingletonHolder0065.caro(handler,this,SingletonHolder0055.carm(metadata));
          }
        /// <summary>
        /// Same lock-free add and remove scheme as MetadataChanged, applied to closedHandler.
        /// </summary>
        public event System.EventHandler<System.EventArgs> Closed
          {
            add
              {
                System.EventHandler<System.EventArgs> original, current, combined;
                current =closedHandler;
                do
                  {
                    original =current;
                    combined =(System.EventHandler<System.EventArgs>)DelegateCombiner.aury(original,value);
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref closedHandler,combined,original);
                  }
                while(original !=current);
              }
            remove
              {
                System.EventHandler<System.EventArgs> original, current, reduced;
                current =closedHandler;
                do
                  {
                    original =current;
                    reduced =(System.EventHandler<System.EventArgs>)DelegateRemover.ausa(original,value);
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref closedHandler,reduced,original);
                  }
                while(original !=current);
              }
          }
        /// <summary>
        /// vyc.cgrw(this, false) runs before the subscriber check, so it happens on every close
        /// even when nobody listens to Closed.
        /// </summary>
        internal void OnClosed()
          {
            vyc.cgrw(this,false);
            System.EventHandler<System.EventArgs> handler;
            handler =closedHandler;
            if(handler ==null)
                return;
            swt.caqa(handler,this,System.EventArgs.Empty);
          }
        /// <summary>
        /// Same lock-free add and remove scheme, applied to expungedHandler.
        /// </summary>
        public event System.EventHandler<System.EventArgs> Expunged
          {
            add
              {
                System.EventHandler<System.EventArgs> original, current, combined;
                current =expungedHandler;
                do
                  {
                    original =current;
                    combined =(System.EventHandler<System.EventArgs>)DelegateCombiner.aury(original,value);
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref expungedHandler,combined,original);
                  }
                while(original !=current);
              }
            remove
              {
                System.EventHandler<System.EventArgs> original, current, reduced;
                current =expungedHandler;
                do
                  {
                    original =current;
                    reduced =(System.EventHandler<System.EventArgs>)DelegateRemover.ausa(original,value);
                    current =System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref expungedHandler,reduced,original);
                  }
                while(original !=current);
              }
          }
        /// <summary>
        /// Raises Expunged with empty args; the single read of expungedHandler guards against a
        /// concurrent removal, as in OnMetadataChanged.
        /// </summary>
        private void OnExpunged()
          {
            System.EventHandler<System.EventArgs> handler;
            handler =expungedHandler;
            if(handler ==null)
                return;
            swt.caqa(handler,this,System.EventArgs.Empty);
          }
        /// <summary>
        /// Marks the notifier through alml and then passes a null exception to
        /// ExceptionLogger.cgek, the call the state machine makes with a real exception when it
        /// fails.
        /// </summary>
        public void Dispose()
          {
            alml =true;
            ExceptionLogger.cgek(this,null);
          }
        [System.Serializable]
        internal sealed class FolderPredicates
          {
            /// <summary>
            /// Holds one shared instance, created by vyd.cgry when the type is initialized, next to
            /// two static delegate fields that start out null.
            /// </summary>
            public static readonly ImapEventNotifier.FolderPredicates Instance =vyd.cgry();
            public static System.Predicate<ImapEngine> FolderPredicate;
            public static System.Func<ImapFolder,bool> UnavailableFilter;
            public FolderPredicates()
              {
              }
            /// <summary>
            /// Gets the engine's token from CancellationOptionsProvider.cfsu and passes it by
            /// reference to SingletonHolder2454.bwlj, whose result is returned as is.
            /// </summary>
            internal bool IsCancelled(ImapEngine engine)
              {
                System.Threading.CancellationToken token;
                token =CancellationOptionsProvider.cfsu(engine);
                return SingletonHolder2454.bwlj(ref token);
              }
            internal bool IsUnavailable(ImapFolder folder)
              {
                // True only when StringLengthReader.apoh of vnc.cfvw(folder) is exactly zero; any
                // positive length means the folder is not reported unavailable.
                return StringLengthReader.apoh(vnc.cfvw(folder)) ==0;
              }
          }
        /// <summary>
        /// Hand-written async state machine. state is -1 while running, -2 when finished, 0 to 2
        /// while awaiting one of the three token reads, 3 while awaiting the bracketed fetch and 4
        /// while awaiting the rest of a line.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct ExecuteCommandStateMachine :IAsyncStateMachine
        {
            public int state;
            public AsyncTaskMethodBuilder builder;
            public ImapEventNotifier owner;
            public abu parameter;
            public CancellationToken cancellationToken;
            private ImapResponse response;
            private vo connection;
            /// <summary>
            /// Set by reference inside vre.cgea from the second token. When true, every path that
            /// ends with response text throws instead of returning normally.
            /// </summary>
            private bool isUidCommand;
            /// <summary>
            /// Starts as null, becomes an empty string once the second token is accepted, and is
            /// later replaced by fetch or line text. It is passed to vri.cgei at the end.
            /// </summary>
            private string responseText;
            /// <summary>
            /// Each pending awaiter waits in its own field across a suspension and is reset to
            /// default on resume, so a finished awaiter is not kept alive.
            /// </summary>
            private ConfiguredValueTaskAwaitable<ImapResponse>.ConfiguredValueTaskAwaiter responseAwaiter;
            private ConfiguredValueTaskAwaitable<FetchItemResult>.ConfiguredValueTaskAwaiter statusAwaiter;
            private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter textAwaiter;
            void IAsyncStateMachine.MoveNext()
              {
                int currentState =state;
                ImapEventNotifier notifier =owner;
                try
                  {
                    // The unsigned cast turns negative states such as -1 into large values.
                    // vrc.cgdw therefore runs on any entry except a resume from states 0 to 4, and
                    // it runs outside the inner try, so its exceptions skip ExceptionLogger.cgek.
                    if((uint)currentState >4)
                        vrc.cgdw(notifier,parameter);
                    try
                      {
                        // Resume returns false while an await is still pending. The completion
                        // steps below run only after the whole response has been read.
                        if(!Resume(notifier,currentState))
                            return;
                        vri.cgei(notifier,responseText);
                        vqv.cgdi(notifier,connection);
                        // Clearing these fields before completion stops the boxed state machine
                        // from holding the last response and its text.
                        response =null;
                        responseText =null;
                      }
                    catch(Exception ex)
                      {
                        // The exception is logged against the notifier and rethrown, so the outer
                        // handler still faults the task.
                        ExceptionLogger.cgek(notifier,ex);
                        throw;
                      }
                  }
                catch(Exception ex)
                  {
                    // Setting -2 before faulting the builder marks the machine finished, so a
                    // later MoveNext cannot run the parsing again.
                    state =-2;
                    AsyncBuilderFaultHandler.apnn(ref builder,ex);
                    return;
                  }
                state =-2;
                AsyncBuilderCompleter.apnp(ref builder);
              }
            /// <summary>
            /// Picks up at the step named by currentState and drives the token sequence forward. It
            /// returns true when done and false after scheduling a continuation.
            /// </summary>
            private bool Resume(ImapEventNotifier notifier,int currentState)
              {
                ConfiguredValueTaskAwaitable<ImapResponse>.ConfiguredValueTaskAwaiter awaiter;
                switch(currentState)
                  {
                    case 3:
                      ConfiguredValueTaskAwaitable<FetchItemResult>.ConfiguredValueTaskAwaiter pendingStatus =statusAwaiter;
                      statusAwaiter =default(ConfiguredValueTaskAwaitable<FetchItemResult>.ConfiguredValueTaskAwaiter);
                      // state goes back to -1 while running; only a new suspension stores a value
                      // from 0 to 4.
                      state =-1;
                      return CompleteStatus(notifier,pendingStatus);
                    case 4:
                      ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter pendingText =textAwaiter;
                      textAwaiter =default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                      state =-1;
                      return CompleteText(pendingText);
                    case 0:
                    case 1:
                    case 2:
                      awaiter =responseAwaiter;
                      responseAwaiter =default(ConfiguredValueTaskAwaitable<ImapResponse>.ConfiguredValueTaskAwaiter);
                      state =-1;
                      break;
                    // First entry: start reading the first token. If the read finishes
                    // synchronously, execution drops straight into the state-0 block with no
                    // suspension.
                    default:
                      awaiter =BeginRead(notifier);
                      if(!AwaiterCompletionChecker2.cfzm(ref awaiter))
                          return AwaitResponse(0,ref awaiter);
                      currentState =0;
                      break;
                  }
                if(currentState ==0)
                  {
                    response =AccessValueResultReader.cfzo(ref awaiter);
                    // The first token must be of kind Asterisk. voj.cfyk receives message 457858
                    // and the token itself for its error text.
                    voj.cfyk(response,AccessRightsKind.Asterisk,ResourceStrings.GetMessage(457858),new object[] { response });
                    awaiter =BeginRead(notifier);
                    if(!AwaiterCompletionChecker2.cfzm(ref awaiter))
                        return AwaitResponse(1,ref awaiter);
                    currentState =1;
                  }
                if(currentState ==1)
                  {
                    response =AccessValueResultReader.cfzo(ref awaiter);
                    // The second token must be an Atom. From it, vre.cgea yields the connection
                    // used at completion and sets isUidCommand.
                    voj.cfyk(response,AccessRightsKind.Atom,ResourceStrings.GetMessage(457858),new object[] { response });
                    connection =vre.cgea(notifier,response,ref isUidCommand);
                    responseText =String.Empty;
                    awaiter =BeginRead(notifier);
                    if(!AwaiterCompletionChecker2.cfzm(ref awaiter))
                        return AwaitResponse(2,ref awaiter);
                  }
                // Every state, including a resume from 2, reaches this point with the third
                // token's awaiter ready. Example: after resuming from state 1 with a complete
                // third read, the code reaches this line with currentState still 1.
                response =AccessValueResultReader.cfzo(ref awaiter);
                // An OpenBracket third token means a bracketed item follows; it is read by
                // vyf.cgsc and handled in CompleteStatus.
                if(response.aoiq ==AccessRightsKind.OpenBracket)
                  {
                    ValueTask<FetchItemResult> fetchTask =vyf.cgsc(notifier,false,cancellationToken);
                    ConfiguredValueTaskAwaitable<FetchItemResult> fetchAwaitable =vpc.cfzw(ref fetchTask,false);
                    ConfiguredValueTaskAwaitable<FetchItemResult>.ConfiguredValueTaskAwaiter fetchAwaiter =vpd.cfzy(ref fetchAwaitable);
                    if(!vpe.cgaa(ref fetchAwaiter))
                      {
                        state =3;
                        statusAwaiter =fetchAwaiter;
                        // state and the awaiter are stored before this call because the builder
                        // resumes a copy of this struct, and MoveNext reads both fields from that
                        // copy.
                        builder.AwaitUnsafeOnCompleted(ref fetchAwaiter,ref this);
                        return false;
                      }
                    return CompleteStatus(notifier,fetchAwaiter);
                  }
                // With nothing after the second token, the response is complete, unless
                // isUidCommand is set, in which case the fixed message 457924 is thrown.
                if(response.aoiq ==AccessRightsKind.Eoln)
                  {
                    if(isUidCommand)
                        throw ImapErrorFactory.cgci(ResourceStrings.GetMessage(457924));
                    return true;
                  }
                // Any other third token means the rest of the line is free text, which vyg.cgse
                // reads asynchronously.
                ConfiguredTaskAwaitable<string> lineAwaitable =AwaitConfigurer.asvy(vyg.cgse(notifier,cancellationToken),false);
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter lineAwaiter =AwaitableHelper.aswa(ref lineAwaitable);
                if(!AwaiterStatus.aswc(ref lineAwaiter))
                  {
                    state =4;
                    textAwaiter =lineAwaiter;
                    builder.AwaitUnsafeOnCompleted(ref lineAwaiter,ref this);
                    return false;
                  }
                return CompleteText(lineAwaiter);
              }
            private ConfiguredValueTaskAwaitable<ImapResponse>.ConfiguredValueTaskAwaiter BeginRead(ImapEventNotifier notifier)
              {
                ValueTask<ImapResponse> readTask =vye.cgsa(notifier,cancellationToken);
                ConfiguredValueTaskAwaitable<ImapResponse> readAwaitable =ValueAccessTaskFactory.cfzi(ref readTask,false);
                return ResponseAwaiterSource.cfzk(ref readAwaitable);
              }
            /// <summary>
            /// Records which state to resume in and parks the response awaiter. It always returns
            /// false so that Resume unwinds without finishing.
            /// </summary>
            private bool AwaitResponse(int nextState,ref ConfiguredValueTaskAwaitable<ImapResponse>.ConfiguredValueTaskAwaiter awaiter)
              {
                state =nextState;
                responseAwaiter =awaiter;
                builder.AwaitUnsafeOnCompleted(ref awaiter,ref this);
                return false;
              }
            private bool CompleteStatus(ImapEventNotifier notifier,ConfiguredValueTaskAwaitable<FetchItemResult>.ConfiguredValueTaskAwaiter fetchAwaiter)
              {
                FetchItemResult result =vpf.cgac(ref fetchAwaiter);
                // A zero aobc passes aobf to vrg.cgee and leaves responseText empty; a nonzero
                // aobc makes aobf the response text. Both paths report completion unless
                // isUidCommand forces the throw.
                if(result.aobc ==0)
                  {
                    vrg.cgee(notifier,result.aobf);
                    if(isUidCommand)
                        throw ImapErrorFactory.cgci(result.aobf);
                    return true;
                  }
                responseText =result.aobf;
                return true;
              }
            private bool CompleteText(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter lineAwaiter)
              {
                string line =AwaiterGuard.aswe(ref lineAwaiter);
                responseText =InstanceHolder2872.ceuy(line);
                // The final text joins the third token's value, rendered by
                // ObjectToStringConverter.apox, with the processed rest of the line, so the token
                // is not lost from the message.
                responseText =MessageBuilder.aqon(ObjectToStringConverter.apox(response.aoir),responseText);
                if(isUidCommand)
                    throw ImapErrorFactory.cgci(responseText);
                return true;
              }
            /// <summary>
            /// Forwards the boxed machine to AsyncStateMachineBinder.apnr together with the
            /// builder, by reference.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
              {
                AsyncStateMachineBinder.apnr(ref builder,stateMachine);
              }
        }
        internal sealed partial class UidSearchEnumerator :
          System.Collections.Generic.IEnumerable<ImapEngine>,
          System.Collections.IEnumerable,
          System.Collections.Generic.IEnumerator<ImapEngine>,
          System.Collections.IEnumerator,
          System.IDisposable
        {
            /// <summary>
            /// Dispose treats -3 and 1 as states that need vyh.cgsg before reset, and -2 as
            /// disposed.
            /// </summary>
            private int state;
            private ImapEngine current;
            /// <summary>
            /// Recorded from awe.aqsr at construction, next to the starting state passed in by the
            /// creator.
            /// </summary>
            private int initialThreadId;
            private object[] arguments;
            /// <summary>
            /// Each public field is paired with a private field of the same name and type. The
            /// private copies, not the public ones, are what this enumerator's own fields keep.
            /// </summary>
            public object[] Arguments;
            public ImapEventNotifier Owner;
            private string command;
            public string Command;
            private System.Collections.Generic.IList<UniqueId> uids;
            public System.Collections.Generic.IList<UniqueId> Uids;
            private System.Threading.CancellationToken cancellationToken;
            public System.Threading.CancellationToken CancellationToken;
            private ImapFolder folder;
            public ImapFolder Folder;
            private System.Collections.Generic.IEnumerator<string> enumerator;
            [System.Diagnostics.DebuggerHidden]
            public UidSearchEnumerator(int initialState)
              {
                state =initialState;
                initialThreadId =awe.aqsr();
              }
            [System.Diagnostics.DebuggerHidden]
            void System.IDisposable.Dispose()
              {
                int currentState =state;
                if(currentState ==-3 ||currentState ==1)
                  {
                    vyh.cgsg(this);
                  }
                enumerator =null;
                state =-2;
              }
        }
    }
}
