using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using ResourceStrings = App2.ResourceStrings;

namespace App.Xml
{
	/// <summary>
	/// provides general helper methods for threading. 
	/// </summary>
	public class ThreadHelper
	{
		[DllImport( "kernel32", EntryPoint = "GetCurrentThreadId" )]
		extern public static int GetCurrentThreadId();

		/// <summary>
		/// suspends all the threads of the specified process (except the calling thread)
		/// </summary>
		/// <param name="process"></param>
		public static void SuspendThreads( Process process )
		{
			// an exited process has no threads to open, so it is skipped before Refresh.
			if( process == null || process.HasExited )
			{
				return;
			}

			process.Refresh();
			int thisThread = 0;
			Process currentProcess = Process.GetCurrentProcess();
			// only when the target is this process is the calling thread looked up, so it is never
			// suspended and the caller cannot freeze itself.
			bool sameProcess = currentProcess != null && currentProcess.Id == process.Id;

			if( sameProcess )
			{
				thisThread = i.IniNative.pdm();
			}

			foreach( ProcessThread pThread in process.Threads )
			{
				// the thread ids are compared only when thisThread was set, so for another process
				// no thread is skipped.
				bool isAbort = thisThread > 0 && thisThread == pThread.Id;

				if( isAbort )
				{
					continue;
				}

				IntPtr pOpenThread = IntPtr.Zero;

				try
				{
					uint suspended = 0;
					pOpenThread = i.IniNative.pdc( 2, 0, (uint)pThread.Id );

					if( pOpenThread != IntPtr.Zero )
					{
						suspended = i.IniNative.peq( pOpenThread );
					}

					// suspended is unsigned, so this test never succeeds and the log call is never
					// reached.
					if( suspended < 0 )
					{
						Utilities.DebugLogger.wyp( ResourceStrings.akve(), ResourceStrings.akvf(), new object[] { pThread.Id } );
					}
				}
				catch
				{
				}
				finally
				{
					// the thread handle is closed in finally so it is released even when the
					// native call throws.
					if( pOpenThread != IntPtr.Zero )
					{
						i.IniNative.pdd( pOpenThread );
					}
				}
			}
		}

		/// <summary>
		/// resumes all threads of the specified process (whilst throwing away any resulting exceptions)
		/// </summary>
		/// <param name="process"></param>
		public static void ResumeThreads( Process process )
		{
			if( process == null )
			{
				return;
			}

			// unlike SuspendThreads, exited processes are not filtered and the calling thread is
			// not skipped.
			foreach( ProcessThread pThread in process.Threads )
			{
				IntPtr pOpenThread = IntPtr.Zero;

				try
				{
					uint resumed = 0;
					pOpenThread = i.IniNative.pdc( 2, 0, (uint)pThread.Id );

					if( pOpenThread != IntPtr.Zero )
					{
						resumed = i.IniNative.pem( pOpenThread );
					}

					if( resumed < 0 )
					{
						Utilities.DebugLogger.wyp( ResourceStrings.akve(), ResourceStrings.akvg(), new object[] { pThread.Id } );
					}
				}
				catch
				{
				}
				finally
				{
					if( pOpenThread != IntPtr.Zero )
					{
						i.IniNative.pdd( pOpenThread );
					}
				}
			}
		}

		/// <summary>
		/// formats the specified text and prefixes it with the name of the current thread
		/// </summary>
		/// <param name="res"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public static string FormatWithThreadName( string res, params object[] args )
		{
			string reason = string.Format( res, args );

			try
			{
				Thread thread = Thread.CurrentThread;
				// an unnamed thread has a null Name, which concatenates as empty, leaving only the
				// separator before the text.
				return thread.Name + ResourceStrings.afem() + reason;
			}
			catch
			{
				return reason;
			}
		}

		/// <summary>
		/// pumps the windows messages unless that was done within the specified time
		/// </summary>
		/// <param name="millis"></param>
		public static void DoEventsThrottled( int millis )
		{
			// DoEvents runs at most once per millis window; the first call always pumps because
			// lastMessageLoop starts at MinValue.
			if( lastMessageLoop.AddMilliseconds( millis ) < DateTime.Now )
			{
				lastMessageLoop = DateTime.Now;

				try
				{
					Application.DoEvents();
				}
				catch( Exception e )
				{
					Debug.WriteLine( e );
				}
			}
		}

		/// <summary>
		/// waits for the specified number of seconds whilst flushing windows messages
		/// </summary>
		/// <param name="seconds"></param>
		public static void WaitSeconds( int seconds )
		{
			// seconds*1000 is computed in int before widening, so very large inputs overflow.
			long total = seconds * 1000;
			// iterations caps the loop at one pass per 10 ms slice, so a slow pump cannot extend
			// the wait much past the request.
			long iterations = seconds * 100;
			long actualiterations = 0;
			Stopwatch sw = new Stopwatch();

			long remaining = total;

			do
			{
				sw.Start();
				PumpEventsFor( 10 );
				sw.Stop();
				actualiterations++;

				remaining = total - sw.ElapsedMilliseconds;

				// a final remainder of 10 ms or less is slept directly rather than pumped, to
				// avoid overshooting by a full slice.
				if( remaining <= 10 && remaining > 0 )
				{
					Thread.Sleep( (int)remaining );
					break;
				}
			}
			while( remaining > 0 && actualiterations < iterations );
		}

		/// <summary>
		/// waits for the specified number of milliseconds whilst flushing windows messages
		/// </summary>
		/// <param name="millis"></param>
		public static void WaitMilliseconds( int millis )
		{
			// the cap is 100 passes per millisecond, far looser than WaitSeconds, so in practice
			// remaining alone ends the loop.
			long iterations = millis * 100;
			long actualiterations = 0;
			Stopwatch sw = new Stopwatch();

			long remaining = millis;

			do
			{
				sw.Start();
				PumpEventsFor( 10 );
				sw.Stop();
				actualiterations++;

				remaining = millis - sw.ElapsedMilliseconds;

				if( remaining <= 10 && remaining > 0 )
				{
					Thread.Sleep( (int)remaining );
					break;
				}
			}
			while( remaining > 0 && actualiterations < iterations );
		}

		/// <summary>
		/// sleeps for the specified number of seconds, but flushes windows messages whilst waiting
		/// </summary>
		/// <param name="seconds"></param>
		public static void PumpEventsForSeconds( int seconds )
		{
			PumpEventsFor( seconds * 1000/* 1 second */);
		}

		/// <summary>
		/// sleeps for the specified number of milliseconds, but flushes windows messages whilst waiting
		/// </summary>
		/// <param name="millis"></param>
		public static void PumpEventsFor( int millis )
		{
			PumpEventsForHandled( millis, (EventHandler)null );
		}

		/// <summary>
		/// a fully flushed Thread.Sleep replacement
		/// </summary>
		/// <param name="millis"> </param>
		/// <param name="eventHandlerInTheCaseOfEventLoopException"> if you're in the UI, hook up any rescue logic - close and/or alert the user </param>
		public static void PumpEventsForHandled( int millis, EventHandler eventHandlerInTheCaseOfEventLoopException )
		{
			do
			{
				// sleeps in 10 ms slices with a message pump after each; the do-while means millis
				// of 0 or less still pumps once.
				if( millis >= 10 )
				{
					Thread.Sleep( 10 );
				}
				else
				{
					if( millis > 0 )
					{
						Thread.Sleep( millis );
					}
				}
				try
				{
					Application.DoEvents();
				}
				/* thrown when the event loop or app references an invalid handle (because it has either been destroyed or not created yet) */
				catch( AccessViolationException ave )
				{
					Debug.WriteLine( ave );

					if( eventHandlerInTheCaseOfEventLoopException != null )
					{
						eventHandlerInTheCaseOfEventLoopException( null, EventArgs.Empty );
					}
				}
				catch( Exception e )
				{
					Debug.WriteLine( e );
				}

				millis -= 10;
			}
			while( millis > 0 );
		}

		/// <summary>
		/// gets the specified thread
		/// </summary>
		/// <param name="tid"></param>
		/// <returns></returns>
		public static ProcessThread FindThreadById( int tid )
		{
			// tid 0 means the calling thread, using the native OS thread id that ProcessThread.Id
			// also reports.
			if( tid == 0 )
			{
				tid = ThreadHelper.GetCurrentThreadId();
			}

			// every process on the machine is scanned, because the id alone does not say which
			// process owns the thread.
			Process[] procs = Process.GetProcesses();

			foreach( Process p in procs )
			{
				foreach( ProcessThread thread in p.Threads )
				{
					if( thread.Id == tid )
					{
						return thread;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// invokes the specified delegate synchronously and returns the resulting object
		/// </summary>
		/// <param name="invokee"></param>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public static object InvokeAndWait( ISynchronizeInvoke invokee, Delegate worker, params object[] args )
		{
			object ret = InvokeAndWaitPumping( (EventHandler)null, invokee, worker, args );
			return ret;
		}

		/// <summary>
		/// invokes the specified delegate synchronously (blocking) against the specified invokee object and returns the resulting object (NB: rescue code for AccessViolation)
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="invokee"></param>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public static object InvokeAndWaitPumping( EventHandler handler, ISynchronizeInvoke invokee, Delegate worker, params object[] args )
		{
			object result = null;

			try
			{
				IAsyncResult res = invokee.BeginInvoke( worker, args );

				// busy-waits with DoEvents so the calling UI thread stays responsive while the
				// invokee runs the worker.
				while( !res.IsCompleted )
				{
					try
					{
						Application.DoEvents();
						Thread.Sleep( 0 );
					}
					catch( AccessViolationException ave )
					{
						Debug.WriteLine( ave );

						if( handler != null )
						{
							handler( null, EventArgs.Empty );
						}
					}
					catch( Exception e )
					{
						Debug.WriteLine( e );
					}
				}
				result = invokee.EndInvoke( res );
			}
			catch( ThreadAbortException )
			{ /* silent - expected behaviour */
			}
			return result;
		}

		/// <summary>
		/// invokes the specified delegate, flushing windows messages whilst waiting for marshalled calls to complete
		/// </summary>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		public static void InvokeWithPump( Delegate worker, params object[] args )
		{
			Invoke( true, false, worker, args );
		}

		/// <summary>
		/// invokes the specified delegate without waiting for marshalled calls to complete
		/// </summary>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		public static void InvokeFireAndForget( Delegate worker, params object[] args )
		{
			Invoke( false, true, worker, args );
		}

		/// <summary>
		/// invokes the specified delegate synchronously using the specified arguments
		/// (marshalled from the main UI thread if required - NO RESCUE LOGIC so use only for short workers)
		/// </summary>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		public static void InvokeBlocking( Delegate worker, params object[] args )
		{
			Invoke( false, false, worker, args );
		}

		/// <summary>
		/// the core invoke method which either queues the delegate to the marshalling thread (when it runs)
		/// or executes it directly
		/// </summary>
		/// <param name="pump"></param>
		/// <param name="noWait"></param>
		/// <param name="worker"></param>
		/// <param name="args"></param>
		private static void Invoke( bool pump, bool noWait, Delegate worker, params object[] args )
		{
			if( worker != null )
			{
				InvokeRequest queued = new InvokeRequest();
				queued.PumpWhileWaiting = pump;
				queued.ContinueWithoutWait = noWait;
				queued.Handler = worker;
				queued.Arguments = args;

				// while the STA thread is running, all calls go through its queue; otherwise they
				// run on the caller's thread.
				if( mThread )
				{
					QueueWorker( queued );
				}
				else
				{
					ExecuteDelegate( queued );
				}
			}
		}

		private static void ExecuteDelegate( InvokeRequest queued )
		{
			Delegate worker = queued.Handler;
			object[] args = queued.Arguments;
			// each target of a multicast delegate is checked on its own, since the targets may
			// belong to different UI threads.
			Delegate[] delegates = worker.GetInvocationList();

			foreach( Delegate d in delegates )
			{
				ISynchronizeInvoke invokee = d.Target as ISynchronizeInvoke;
				bool needsExplicitInvoke = invokee != null ? invokee.InvokeRequired : false;

				if( needsExplicitInvoke )
				{
					IAsyncResult res = invokee.BeginInvoke( d, args );

					// fire-and-forget skips both the wait and EndInvoke, so exceptions from that
					// target are not observed here.
					if( queued.ContinueWithoutWait )
					{
						continue;
					}

					while( !res.IsCompleted )
					{
						if( queued.PumpWhileWaiting )
						{
							try
							{
								Application.DoEvents();
							}
							catch( Exception e )
							{
								Debug.WriteLine( e );
							}
						}

						// scheduling hint
						Thread.Sleep( 0 );
					}

					invokee.EndInvoke( res );
				}
				else
				{
					// DynamicInvoke wraps exceptions thrown by the target in
					// TargetInvocationException.
					d.DynamicInvoke( args );
				}
			}
		}

		/// <summary>
		/// queues the specified worker and waits until it has been processed
		/// </summary>
		/// <param name="queued"></param>
		private static void QueueWorker( InvokeRequest queued )
		{
			// the queue is locked because callers enqueue from any thread while the STA thread
			// drains it.
			lock( queue )
			{
				queue.Enqueue( queued );
			}

			// the caller pumps until the STA thread marks the request Completed; stopping the STA
			// thread with requests still queued leaves this loop running indefinitely.
			while( !queued.Completed )
			{
				PumpEventsFor( 10 );
			}
		}

		public static void StartStaThread()
		{
			bool startThread = !mThread;
			if( startThread )
			{
				mThreadStop = false;
				mThread = true;
				Thread thread = new Thread( QueueThreadedMethod );
				// the apartment state must be set before Start, since it cannot be changed once
				// the thread runs.
				thread.SetApartmentState( ApartmentState.STA );
				thread.Start();
			}
		}

		public static void StopStaThread()
		{
			bool stopThread = mThread;
			if( stopThread )
			{
				// only flags are cleared; the thread ends after its current pump and queue pass.
				mThread = false;
				mThreadStop = true;
			}
		}

		private static void ProcessQueue()
		{
			while( true )
			{
				InvokeRequest queued;

				// the lock is held only while dequeueing, so callers can enqueue while a worker runs.
				lock( queue )
				{
					if( queue.Count == 0 )
					{
						break;
					}
					queued = queue.Dequeue();
				}

				try
				{
					if( queued.Handler != null )
					{
						ExecuteDelegate( queued );
					}
				}
				catch( Exception e )
				{
					Debug.WriteLine( e );
				}
				finally
				{
					// Completed is set even when Handler is null, so a waiting caller is always
					// released.
					queued.Completed = true;
				}
			}
		}

		// asynchronous threaded queue method
		private static void QueueThreadedMethod( object state )
		{
			Thread.CurrentThread.Name = ResourceStrings.akvh();

			while( !mThreadStop )
			{
				PumpEventsFor( 10 );
				ProcessQueue();
			}
		}

		/// <summary>
		/// returns a state array of all the threads created by this process
		/// </summary>
		/// <returns></returns>
		public static List <ThreadInfo> GetThreads()
		{
			return CollectThreads( true );
		}

		/// <summary>
		/// returns a state array of the threads created by this process (new and terminated ones only unless returnAll is set)
		/// </summary>
		/// <returns></returns>
		public static List <ThreadInfo> CollectThreads( bool returnAll )
		{
			List <ThreadInfo> states = new List <ThreadInfo>();

			try
			{
				Dictionary <int, ThreadInfo> newThreadStates = new Dictionary <int, ThreadInfo>();
				ProcessThreadCollection currentthreads = Process.GetCurrentProcess().Threads;

				foreach( ProcessThread currThread in currentthreads )
				{
					ThreadInfo tstate;
					ThreadLookupResult status;
					bool foundThread = oldThreadStates.TryGetValue( currThread.Id, out tstate );

					if( foundThread )
					{
						tstate.UpdateFrom( currThread );
						status = ThreadLookupResult.ExistingThread;
					}
					else
					{
						tstate = new ThreadInfo( currThread );
						status = ThreadLookupResult.NewThread;
					}

					bool thisThread = ( returnAll || status != ThreadLookupResult.ExistingThread );

					if( thisThread )
					{
						states.Add( tstate );
					}

					// remove it from the old list (to get terminated threads)
					oldThreadStates.Remove( tstate.ThreadId );

					// and add it to the new threads list
					newThreadStates.Add( tstate.ThreadId, tstate );
				}

				// all of the non terminated threads were removed so those remaining are terminated threads
				foreach( ThreadInfo tstate in oldThreadStates.Values )
				{
					// terminated threads are always returned, whatever returnAll says, and carry
					// their last recorded state.
					states.Add( tstate );
				}

				// the snapshot replaces the old one, so each terminated thread is reported only
				// once.
				oldThreadStates = newThreadStates;
			}
			catch
			{
			}
			return states;
		}

		// **** FIELDS ****

		static DateTime lastMessageLoop = DateTime.MinValue;

		// FCFS queue for the marshalling thread
		static Queue <InvokeRequest> queue = new Queue <InvokeRequest>();

		// marshalling STA thread stop semaphore
		static bool mThreadStop = false;

		// marshalling STA thread running flag
		static bool mThread = false;

		// tracks the process threads for state
		static Dictionary <int, ThreadInfo> oldThreadStates = new Dictionary <int, ThreadInfo>();

		// an invocation queued to the marshalling thread
		private class InvokeRequest
		{
			internal Delegate Handler;
			internal object[] Arguments;

			internal bool PumpWhileWaiting = true;
			internal bool ContinueWithoutWait = false;
			internal bool Completed = false;
		}

		public class ThreadInfo
		{
			public int ThreadId;
			public System.Diagnostics.ThreadState State;
			public DateTime StartTime;
			public TimeSpan UserTime;
			public TimeSpan TotalTime;
			public ThreadWaitReason WaitReason;

			public ThreadInfo( ProcessThread thread )
			{
				UpdateFrom( thread );
			}

			public void UpdateFrom( ProcessThread thread )
			{
				// a thread that has exited between listing and reading throws; the fields keep
				// whatever was set before the failure.
				try
				{
					ThreadId = thread.Id;
					State = thread.ThreadState;
					StartTime = thread.StartTime;
					UserTime = thread.UserProcessorTime;
					TotalTime = thread.TotalProcessorTime;

					// WaitReason is read only for threads in the Wait state, since ProcessThread
					// throws for any other state.
					if( State == System.Diagnostics.ThreadState.Wait )
					{
						WaitReason = thread.WaitReason;
					}
					else
					{
						WaitReason = ThreadWaitReason.Unknown;
					}
				}
				catch
				{
				}
			}
		}

		private enum ThreadLookupResult
		{
			NewThread      = 0,
			ExistingThread = 1,
			Unspecified    = 2,
		}
	}
}
