using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace Utilities {
	// Implements a simple wrapper class for a thread 
	public class ThreadWorker {
		private string threadName;
		/// <summary>
		///	Handlers of the DoWork event.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DoWorkEventHandler doWorkHandlers;
		/// <summary>
		///	Handlers of the RunWorkerCompleted event.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RunWorkerCompletedEventHandler runWorkerCompletedHandlers;
		/// <summary>
		///	Handlers of the ProgressChanged event.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ProgressChangedEventHandler progressChangedHandlers;
		/// <summary>
		///	Indicates whether cancellation of the thread has been requested.
		/// </summary>
		public bool CancellationPending {
			get { return cancellationPending; }
		}
		/// <summary>
		///	Occurs when the worker thread starts its work.
		/// </summary>
		public event DoWorkEventHandler DoWork {
			add {
				// The lock-free add and remove retry until no other thread has swapped the
				// delegate between the read and the compare-exchange.
				DoWorkEventHandler current = doWorkHandlers;
				DoWorkEventHandler previous;
				do  {
					previous = current;
					DoWorkEventHandler combined = (DoWorkEventHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref doWorkHandlers, combined, previous);
				} while ((object)current != (object)previous);
			}

			remove {
				DoWorkEventHandler current = doWorkHandlers;
				DoWorkEventHandler previous;
				do {
					previous = current;
					DoWorkEventHandler reduced = (DoWorkEventHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref doWorkHandlers, reduced, previous);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		///	Occurs when the background operation has completed, has been canceled, or has raised an exception.
		/// </summary>
		public event RunWorkerCompletedEventHandler RunWorkerCompleted {
			add {
				RunWorkerCompletedEventHandler current = runWorkerCompletedHandlers;
				RunWorkerCompletedEventHandler previous;
				do {
					previous = current;
					RunWorkerCompletedEventHandler combined = (RunWorkerCompletedEventHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref runWorkerCompletedHandlers, combined, previous);
				} while ((object)current != (object)previous);
			}

			remove {
				RunWorkerCompletedEventHandler current = runWorkerCompletedHandlers;
				RunWorkerCompletedEventHandler previous;
				do {
					previous = current;
					RunWorkerCompletedEventHandler reduced = (RunWorkerCompletedEventHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref runWorkerCompletedHandlers, reduced, previous);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		///	Occurs when the worker thread reports progress.
		/// </summary>
		public event ProgressChangedEventHandler ProgressChanged {
			add {
				ProgressChangedEventHandler current = progressChangedHandlers;
				ProgressChangedEventHandler previous;
				do {
					previous = current;
					ProgressChangedEventHandler combined = (ProgressChangedEventHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref progressChangedHandlers, combined, previous);
				} while ((object)current != (object)previous);
			}

			remove {
				ProgressChangedEventHandler current = progressChangedHandlers;
				ProgressChangedEventHandler previous;
				do {
					previous = current;
					ProgressChangedEventHandler reduced = (ProgressChangedEventHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref progressChangedHandlers, reduced, previous);
				} while ((object)current != (object)previous);
			}
		}
		/// <summary>
		/// Arbitrary user data associated with the worker (set to null initially).
		/// </summary>
		public object UserState = null;
		/// <summary>
		/// Indicates whether to allow progress reporting or not. (Defaults to true)
		/// </summary>
		public bool WorkerReportsProgress = true;
		/// <summary>
		/// Indicates whether the worker supports cancellation (Defaults to true)
		/// </summary>
		public bool WorkerSupportsCancellation = true;
		/// <summary>
		/// Indicates whether the thread runs in the background or foreground (Sets it to Background by default)
		/// </summary>
		public bool RunsInBackground = true;
		/// <summary>
		/// Indicated the initial thread priority level (Sets it to Normal by default)
		/// </summary>
		public System.Threading.ThreadPriority Priority = ThreadPriority.Normal;
		private bool cancellationPending = false;
		/// <summary>
		/// Initializes the thread with the specified name
		/// </summary>
		/// <param name="name">The name of the worker thread</param>
		public ThreadWorker(string name) {
			threadName = name;
		}

		/// <summary>
		/// Raises the DoWork event.
		/// </summary>
		/// <param name="e">A DoWorkEventArgs containing the argument passed to the thread.</param>
		protected virtual void OnDoWork(System.ComponentModel.DoWorkEventArgs e) {
			// DoWork handlers run directly on the worker thread. Completion and progress, by
			// contrast, go through InvokeWithPump.
			if (doWorkHandlers != null) {
				doWorkHandlers(this, e);
			}
		} // OnDoWork()

		/// <summary>
		/// Raises the RunWorkerCompleted event.
		/// </summary>
		/// <param name="e">A RunWorkerCompletedEventArgs that contains event data.</param>
		protected virtual void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e) {
			// Completion is always raised, including after an exception or cancellation.
			App.Xml.ThreadHelper.InvokeWithPump(runWorkerCompletedHandlers, new object[] { this, e });
		} // OnRunWorkerCompleted()

		/// <summary>
		/// Raises the ProgressChanged event
		/// </summary>
		/// <param name="e">A ProgressChangedEventArgs that contains event data.</param>
		protected virtual void OnProgressChanged(ProgressChangedEventArgs e) {
			App.Xml.ThreadHelper.InvokeWithPump(progressChangedHandlers, new object[] { this, e });
		} // OnProgressChanged()


		/// <summary>
		/// Starts the worker thread
		/// </summary>
		/// <param name="argument">Arbitary data that is passed to the DoWork handler</param>
		public void Start(object argument) {
			Thread thread = new Thread(new ParameterizedThreadStart(ThreadHandler));
			thread.Priority = Priority;
			thread.IsBackground = RunsInBackground;
			// The worker runs in a single-threaded apartment, and this has to be set before Start.
			thread.SetApartmentState(ApartmentState.STA);
			cancellationPending = false;
			thread.Start(argument);
		} // Start()

		private void ThreadHandler(object argument) {
			// The name can be assigned only once per thread, which holds here because each Start
			// creates a new thread.
			Thread.CurrentThread.Name = threadName;
			Exception error = null;
			DoWorkEventArgs workArgs = new DoWorkEventArgs(argument);
			try {
				this.OnDoWork(workArgs);
			} catch (Exception ex) {
				error = ex;
			}
			// Result and Cancel are whatever the DoWork handlers set on workArgs.
			RunWorkerCompletedEventArgs completedArgs = new RunWorkerCompletedEventArgs(workArgs.Result, error, workArgs.Cancel);
			this.OnRunWorkerCompleted(completedArgs);
		} // ThreadHandler()

		/// <summary>
		/// Reports a change in the thread's progress
		/// </summary>
		/// <param name="percentProgress">The percentage of task completion</param>
		/// <param name="userState">Arbitary data which is passed to the ProgressChanged event handler</param>
		public void ReportProgress(int percentProgress, object userState) {
			// When progress reporting is off, reports are dropped silently.
			if (WorkerReportsProgress) {
				ProgressChangedEventArgs args = new ProgressChangedEventArgs(percentProgress, userState);
				OnProgressChanged(args);
			}
		} // ReportProgress()

		/// <summary>
		/// Requests cancellation of the thread
		/// </summary>
		public void CancelAsync() {
			// This only raises the flag. The DoWork handler must poll CancellationPending and set
			// Cancel itself. WorkerSupportsCancellation is not checked.
			cancellationPending = true;
		}
	}
}
