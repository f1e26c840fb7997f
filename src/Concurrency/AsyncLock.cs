#define DEBUG
#define DebugHelper
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Utilities;

namespace Concurrency {
  /// <summary>
  /// Provides the C# <see langword="lock"/> statement functionality
  /// while keeping the message queue running.
  /// </summary>
  public class ThreadLock : IDisposable {

    public ThreadLock(object @object, string ID) {
      Init(@object, ID, true);
    }
    public ThreadLock(object @object, string ID, bool doDoEvents) {
      Init(@object, ID, doDoEvents);
    }

    // field to store string identifier so LogMessages can identify locks responsible
    string IDString;

    // store the object passed into the constructor so Dispose can release it
    object lockObject;

    // shared constructor logic
    void Init(object @object, string ID, bool doDoEvents) {
      IDString = ID;
      lockObject = @object;

      // indicate when lock is being requested
      DebugLogger.wyp(IDString, App2.ResourceStrings.ajqa(), new object[] { IDString });

      // Spins on TryEnter instead of blocking in Monitor.Enter so the UI thread can keep pumping
      // messages while another holder finishes.
      while (!Monitor.TryEnter(@object)) {
        // if doDoEvents parameter is TRUE, allow execution of message queue
        if (doDoEvents) {
          // A handler run by DoEvents may throw; the exception is logged and the wait goes on
          // rather than leaving the lock half acquired.
          try {
            Application.DoEvents();
          } catch (Exception ex) {
            Debug.WriteLine(ex);
          }
        }
        // Sleep(0) yields the rest of the time slice so the spin does not starve the thread that
        // holds the lock.
        Thread.Sleep(0);
      }

      // indicate when lock has been granted
      DebugLogger.wyp(IDString, App2.ResourceStrings.ajqb(), new object[] { IDString });
    }

    /// <summary>
    /// Must run on the thread that acquired the lock; Monitor.Exit from another thread throws
    /// SynchronizationLockException, which is swallowed here, so the lock would stay held.
    /// </summary>
    void IDisposable.Dispose() {
      try {
        Monitor.Exit(lockObject);

        // indicate when lock has been released
        DebugLogger.wyp(IDString, App2.ResourceStrings.ajqc(), new object[] { IDString });
      } catch (SynchronizationLockException) {
        // Monitor not locked - this can be ignored
      }
    }
  }

  public sealed class RegexAsync {

    #region RegexAsync

    public static IAsyncResult BeginMatch(Regex regex, string input, AsyncCallback callback, object stateObject) {
      RegexAsyncResult result = new RegexAsyncResult(regex, input, false, callback, stateObject);
      if (!result.IsDone) {
        // The WaitCallback delegate is created once and reused for every queued request. A result
        // that is already done (null regex or input) is never queued.
        ThreadPool.QueueUserWorkItem(RegexAsync.CallbackCache.Callback ?? (RegexAsync.CallbackCache.Callback = new WaitCallback(RegexAsync.ProcessRequest)), result);
      }
      return result;
    }

    public static IAsyncResult BeginMatches(Regex regex, string input, AsyncCallback callback, object stateObject) {
      RegexAsyncResult result = new RegexAsyncResult(regex, input, true, callback, stateObject);
      if (!result.IsDone) {
        ThreadPool.QueueUserWorkItem(RegexAsync.CallbackCache.Callback ?? (RegexAsync.CallbackCache.Callback = new WaitCallback(RegexAsync.ProcessRequest)), result);
      }
      return result;
    }

    static void ProcessRequest(object obj) {
      RegexAsyncResult currentInfo = obj as RegexAsyncResult;

      // A request cancelled before a pool thread picks it up is dropped without calling Complete,
      // so its wait handle is never set and EndMatch would block forever.
      if (currentInfo == null || currentInfo.IsCancelled) {
        return;
      }

      // mark the Thread for this method
      currentInfo.WorkerThread = Thread.CurrentThread;

      try {
        if (currentInfo.CollectAll) {
          // Matches is only collected when at least one match exists, so MatchList stays null when
          // nothing matches.
          Match firstMatch = currentInfo.GetRegex().Match(currentInfo.GetInput());
          if (firstMatch.Success) {
            currentInfo.MatchList = currentInfo.GetRegex().Matches(currentInfo.GetInput());
            try {
              // Reading the first element forces the lazily evaluated collection to run its search
              // here on the worker thread, not later on the caller.
              Match tmpVar = currentInfo.MatchList[0];
            } catch { }
          }
        } else {
          currentInfo.MatchResult = currentInfo.GetRegex().Match(currentInfo.GetInput());
        }
      } catch (ThreadAbortException) {
        // ResetAbort lets the pool thread survive a TryCancel abort; the finally block still marks
        // the request complete.
        Thread.ResetAbort();
      } finally {
        // no longer need these
        currentInfo.WorkerThread = null;
        currentInfo.Complete();
      }
    }

    public static Match EndMatch(IAsyncResult result) {
      RegexAsyncResult ari = result as RegexAsyncResult;
      if (ari != null) {
        // Blocks until Complete sets the event, which can take as long as the whole regex search.
        ari.AsyncWaitHandle.WaitOne();   // this will wait for processing of this request to complete
        // Only the single-match result is returned; requests started with BeginMatches leave this
        // null.
        return ari.MatchResult;
      }
      throw new Exception(App2.ResourceStrings.ajqd());
    }

    #endregion

    // caches the delegate that runs queued requests
    private static class CallbackCache {
      #region Static Members
      public static WaitCallback Callback;
      #endregion
    }
  }
}
