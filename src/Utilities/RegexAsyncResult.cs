/*
 * Holds the state of one asynchronous regex request run by RegexAsync: the pattern, the input,
 * whether all matches or a single match is wanted, and the result. The worker stores the result
 * and calls Complete, which marks the request done, signals the wait handle that EndMatch blocks
 * on, and then runs the caller's callback. TryCancel flags the request and aborts the worker
 * thread if one has started.
 */
using System;
using System.Threading;
using Concurrency;

namespace Utilities {
  public class RegexAsyncResult : System.IAsyncResult {
    #region Constructor / Destructor
    internal RegexAsyncResult(System.Text.RegularExpressions.Regex regex, string input, bool previousVersionMatches, AsyncCallback callback, object stateObj) {
      UserState = stateObj;
      Pattern = regex;
      Input = input;
      Callback = callback;
      CollectAll = previousVersionMatches;

      // A null pattern or input completes the request at once: the event is created already
      // signalled and RegexAsync does not queue it. No callback runs, because Complete is never
      // called.
      if ((Pattern == null) || (Input == null)) {
        IsDone = true;
        CompletedSync = true;
      }

      // manual reset infinite wait
      WaitEvent = new ManualResetEvent(CompletedSync);
    }
    #endregion

    #region Properties
    #region IAsyncResult
    public object AsyncState {
      get {
        return UserState;
      }
    }

    public bool CompletedSynchronously {
      get {
        return CompletedSync;
      }
    }

    public bool IsCompleted {
      get {
        return IsDone;
      }
    }

    public bool IsCollectAll() {
      return CollectAll;
    }

    public System.Threading.WaitHandle AsyncWaitHandle {
      get {
        return WaitEvent;
      }
    }
    #endregion

    public System.Text.RegularExpressions.Regex GetRegex() {
      return Pattern;
    }
    public string GetInput() {
      return Input;
    }

    public System.Text.RegularExpressions.Match GetMatch() {
      return MatchResult;
    }
    public System.Text.RegularExpressions.MatchCollection GetMatches() {
      return MatchList;
    }
    #endregion

    #region Methods
    #region Public
    /// <summary>
    /// Returns false if the request has already finished or been cancelled. Otherwise it sets the
    /// flag, which makes a worker that has not yet started return early, and aborts a running
    /// worker.
    /// </summary>
    public bool TryCancel() {
      if (IsCancelled || IsDone) {
        return false;
      }

      IsCancelled = true;
      if (WorkerThread != null) {
        WorkerThread.Abort();
      }
      return true;
    }
    #endregion

    #region Internal
    /// <summary>
    /// The event is set before the callback runs, so a callback that calls EndMatch does not block.
    /// The callback runs on whichever thread calls Complete.
    /// </summary>
    internal void Complete() {
      IsDone = true;
      WaitEvent.Set();

      if (Callback != null) {
        Callback(this);
      }
    }
    #endregion
    #endregion

    #region Fields
    // fields associated with this specific request
    internal object UserState = null;
    internal System.Text.RegularExpressions.Regex Pattern = null;
    internal System.Text.RegularExpressions.Match MatchResult = null;
    internal System.Text.RegularExpressions.MatchCollection MatchList = null;
    internal string Input = null;

    // mechanism to manage state
    internal bool IsDone = false;
    internal bool CompletedSync = false;
    internal bool IsCancelled = false;
    /// <summary>
    /// When true, the worker stores the full MatchCollection in MatchList; when false, it stores a
    /// single Match in MatchResult.
    /// </summary>
    internal bool CollectAll = false;

    // WaitHandle which indicates execution completion
    internal ManualResetEvent WaitEvent = null;

    // callback
    internal AsyncCallback Callback = null;

    // temporary mechanism to track threads
    internal Thread WorkerThread = null;
    #endregion
  }
}
