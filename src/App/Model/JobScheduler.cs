/*
 * Runs jobs on background threads, with at most MaxConcurrency running at once. Each job moves
 * through three dictionaries keyed by id: Pending holds jobs that are submitted or suspended but
 * not released, Ready holds released jobs waiting for a slot, and Running holds jobs in progress.
 * Submit gives a job an id that is unique across the process and subscribes to its completed and
 * suspended events. Release moves a job from Pending to Ready and calls FillRunningSlots, which
 * starts Ready jobs in ascending id order until the slots are full. When a job completes, its slot
 * is refilled; when it is suspended, it goes back to Pending; and once Ready and Running are both
 * empty, the progress counters reset and the idle handlers are raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace App.Model
{
    /// <summary>
    /// Manages background operations.  Use Submit to start a background operation.
    /// </summary>
    public class JobScheduler
    {
        #region Constructor and Fields

        /// <summary>
        /// Global counter for lifetime of program to assign a unique Id to a task
        /// </summary>
        private static int nextId = -1;

        /// <summary>
        /// Tasks that have been added but are not queued
        /// </summary>
        protected readonly SortedDictionary<int, Job> Pending;
        /// <summary>
        /// Queue is tasks that are waiting to be executed
        /// </summary>
        protected readonly SortedDictionary<int, Job> Ready;
        /// <summary>
        /// Queue is tasks that are being executed, up to the thread limit (MaxConcurrency)
        /// </summary>
        protected readonly SortedDictionary<int, Job> Running;

        /// <summary>
        /// Upper bound on Running.Count enforced by FillRunningSlots; the constructor sets it to 5.
        /// </summary>
        private int maxConcurrency;

        /// <summary>
        /// Jobs submitted with start set to true since Ready and Running were last both empty; the
        /// denominator in GetProgress.
        /// </summary>
        private int submittedCount;
        /// <summary>
        /// Jobs that FillRunningSlots has started since that same reset; the numerator in
        /// GetProgress.
        /// </summary>
        private int startedCount;
        /// <summary>
        /// Set by Stop and cleared only in the constructor; while it is set, FillRunningSlots
        /// starts nothing and raises no idle event.
        /// </summary>
        private bool stopped;

        /// <summary>
        /// Raised by FillRunningSlots each time it finds both Ready and Running empty, which can
        /// happen several times for one batch because every release and completion calls it.
        /// </summary>
        private EventHandler<EventArgs> idle; // fires when all tasks are complete

        /// <summary>
        /// Adds a handler without taking a lock: it combines the handler with a snapshot of idle
        /// and publishes the result with CompareExchange. If another thread changed idle in
        /// between, it retries with the fresh value, so concurrent adds are not lost.
        /// </summary>
        public void AddIdleHandler(EventHandler<EventArgs> value)
        {
            EventHandler<EventArgs> eventHandler = idle;
            EventHandler<EventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref idle, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }

        /// <summary>
        /// Uses the same compare-and-retry loop as AddIdleHandler, but with Delegate.Remove;
        /// removing a handler that was never added leaves idle unchanged.
        /// </summary>
        public void RemoveIdleHandler(EventHandler<EventArgs> value)
        {
            EventHandler<EventArgs> eventHandler = idle;
            EventHandler<EventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref idle, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }

        /// <summary>
        /// FillRunningSlots reads this on every pass. Raising it lets more Ready jobs start on the
        /// next fill; lowering it stops no job that is already running.
        /// </summary>
        public int MaxConcurrency
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return maxConcurrency; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { maxConcurrency = value; }
        }

        /// <summary>
        /// Initializes a new instance of JobScheduler
        /// </summary>       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JobScheduler()
        {
            maxConcurrency = 5; // default value

            Pending = new SortedDictionary<int, Job>();
            Ready = new SortedDictionary<int, Job>();
            Running = new SortedDictionary<int, Job>();
            stopped = false;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Wraps the delegate and its parameter in a ThreadRunner, attaches the optional callback,
        /// and submits the runner for immediate release; returns the new job id.
        /// </summary>
        public virtual int Submit(ParameterizedThreadStart start, object parameter, EventHandler<ITaskInfo> callback = null)
        {
            global::Core.ThreadRunner runner = new global::Core.ThreadRunner(start, parameter);
            if (callback != null)
            {
                runner.AddCallback(callback);
            }
            return Submit(runner, true);
        }

        public virtual int Submit(ThreadStart start)
        {
            return Submit(new global::Core.ThreadRunner(start), true);
        }

        /// <summary>
        /// Adds a task to the collection, optionally starting it now
        /// </summary>
        /// <param name="task"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual int Submit(Job task, bool start)
        {
            // Only jobs released at once count toward progress; a job submitted with start false
            // is never added to submittedCount, even after it is released later.
            if (start)
            {
                System.Threading.Interlocked.Increment(ref submittedCount);
            }
            // nextId is static and starts at -1, so the first id is 0 and ids never repeat across
            // scheduler instances in the process.
            int id = System.Threading.Interlocked.Increment(ref nextId);
            lock (Pending)
            {
                Pending.Add(id, task);
            }

            task.AssignId(id);

            // listen for when the task is completed, or suspended
            task.AddCompletedHandler(new EventHandler<ITaskInfo>(OnJobCompleted));
            // Both handlers find the job in Running by info.TaskId, so that value has to equal the
            // id used as the key here.
            task.AddSuspendedHandler(new EventHandler<ITaskInfo>(OnJobSuspended));

            // done adding the task, start it now if we are suppose to
            if (start)
            {
                // With start false, the job waits in Pending until Release or ReleaseAll is called
                // for it.
                Release(id);
            }

            return id;
        }

        /// <summary>
        /// Moves a task into the queue of tasks waiting to be executed
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Release(int id)
        {
            // Returns false when the id is not in Pending (already released, running, cancelled or
            // unknown), but still calls FillRunningSlots in either case.
            bool success = false;
            Job taskToAbort = null;

            lock (Pending)
            {
                if (Pending.ContainsKey(id))
                {
                    taskToAbort = Pending[id];
                    Pending.Remove(id);
                    success = true;
                }
            }

            // The job enters Ready only after the Pending lock is released; each method here
            // releases one dictionary's lock before taking the next.
            if (success)
            {
                lock (Ready)
                {
                    Ready.Add(id, taskToAbort);
                }
            }

            // work next task
            FillRunningSlots();

            return success;
        }

        /// <summary>
        /// Moves all added tasks into the queue
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReleaseAll()
        {
            // Copies the keys first, because Release removes entries from Pending under its lock,
            // and removing entries while enumerating would throw. Jobs are released in ascending
            // id order, and each release tries to fill slots.
            List<int> taskIds = new List<int>();

            lock (Pending)
            {
                if (Pending.Count > 0)
                {
                    foreach (KeyValuePair<int, Job> kvp in Pending)
                    {
                        taskIds.Add(kvp.Key);
                    }
                }
            }

            foreach (int taskId in taskIds)
            {
                // queue the task
                Release(taskId);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool FillRunningSlots()
        {
            // Returns true when, at the time of the checks, a slot was free and Ready held a job;
            // the value does not say how many jobs were actually started.
            bool madeSomething = true;

            // if stopped
            if (stopped)
            {
                // Returns before the idle check, so no idle event is raised after Stop.
                return false;
            }

            if (Running == null || Ready == null) // we've been shut down
            {
                madeSomething = false;
            }
            else
            {
                // if our worker count isn't already max
                lock (Running)
                {
                    // Capacity and queue length are checked first, under separate locks, so the
                    // loop below is skipped when there is no work to do.
                    if (Running.Count >= maxConcurrency)
                    {
                        madeSomething = false;
                    }
                }

                if (madeSomething)
                {
                    // and we have some in the queue
                    lock (Ready)
                    {
                        if (Ready.Count <= 0)
                        {
                            madeSomething = false;
                        }
                    }
                }

                // execute queue until we're out
                if (madeSomething)
                {
                    // try to fill the slots, but cap it just in case
                    while (Running.Count < maxConcurrency && (Ready.Count > 0))
                    {
                        // Example: with maxConcurrency 5, three jobs running and ids 7, 9 and 12
                        // ready, ids 7 and 9 start and 12 stays in Ready.
                        Job taskToRun = null;
                        int taskId = -1;

                        // get a task                                
                        lock (Ready)
                        {
                            // SortedDictionary enumerates keys in ascending order, so the first
                            // entry is the lowest id, which is the earliest submitted job still
                            // waiting.
                            using (SortedDictionary<int, Job>.Enumerator enumerator = Ready.GetEnumerator())
                            {
                                if (enumerator.MoveNext())
                                {
                                    KeyValuePair<int, Job> pair = enumerator.Current;
                                    taskToRun = pair.Value;
                                    taskId = pair.Key;
                                }
                            }

                            // If another thread emptied Ready first, taskId is still -1. Remove
                            // then does nothing and taskToRun stays null, so nothing starts, and
                            // the loop condition ends the loop.
                            Ready.Remove(taskId);
                        }

                        bool full = false;
                        lock (Running)
                        {
                            if (taskToRun != null)
                            {
                                // Capacity is checked again inside the Running lock, because
                                // another thread may have taken the last slot since the loop test.
                                // In that case the job goes back into Ready under the same id and
                                // the loop stops.
                                if (Running.Count < maxConcurrency)
                                {
                                    Running.Add(taskId, taskToRun);
                                }
                                else
                                {
                                    full = true;
                                }
                            }
                        }

                        if (full)
                        {
                            lock (Ready)
                            {
                                Ready.Add(taskId, taskToRun);
                            }
                            break;
                        }

                        // outside lock...
                        if (taskToRun != null)
                        {
                            // Start is called after the Running lock is released; the job is
                            // already in Running, so a completion event raised for it finds it
                            // there.
                            taskToRun.Start(); // thread starts here                

                            System.Threading.Interlocked.Increment(ref startedCount);
                        }
                    }
                }
            }

            // are we 100 complete??
            if (Running.Count == 0 && Ready.Count == 0)
            {
                // all is well, we need to reset
                submittedCount = 0;
                // Both counters return to zero once nothing is ready or running, so GetProgress
                // measures only the current batch. Jobs left in Pending do not prevent this reset.
                startedCount = 0;

                if (idle != null)
                {
                    // Raised synchronously on whichever thread called FillRunningSlots, which may
                    // be the thread handling a job's completion.
                    idle(this, new EventArgs());
                }
            }

            return madeSomething;
        }

        /// <summary>
        /// Gets the number of tasks that are in the queue and are awaiting a thread
        /// </summary>
        public int ReadyCount 
        { 
            get
            {
                int rVal=0;
                lock (Ready)
                {
                    rVal = Ready.Count;
                }
                return rVal;
            }
        }

        /// <summary>
        /// Count read under the Running lock; it can change as soon as the lock is released.
        /// </summary>
        public int RunningCount
        {
            get
            {
                int rVal = 0;
                lock (Running)
                {
                    rVal = Running.Count;
                }
                return rVal;
            }
        }

        /// <summary>
        /// Get it back in the queue
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Suspend(int id)
        {
            // Takes the job out of Ready or Running, parks it in Pending and aborts it; it runs
            // again only after Release is called for its id. Returns false, without aborting
            // anything, for a job that is only in Pending or is unknown.
            Job taskToQueue = null;
            lock (Ready)
            {
                if (Ready.ContainsKey(id))
                {
                    taskToQueue = Ready[id];
                    Ready.Remove(id);
                }
            }
            lock (Running)
            {
                if (Running.ContainsKey(id))
                {
                    taskToQueue = Running[id];
                    Running.Remove(id);
                }
            }

            if (taskToQueue != null)
            {
                lock (Pending)
                {
                    if (!Pending.ContainsKey(id))
                    {
                        Pending.Add(id, taskToQueue);
                    }
                }

                // The job was removed from Running before Abort, so a suspended event it raises
                // finds nothing in Running, and OnJobSuspended does not add it to Pending again.
                // Abort is also called on a job taken from Ready that never started.
                taskToQueue.Abort();

                return true;
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Cancel(int id)
        {
            // Removes the id from all three dictionaries, aborting the job only if it was running;
            // returns true whether or not the id was found. It does not call FillRunningSlots, so
            // a freed slot is refilled on the next release or completion.
            Job taskToAbort = null;
            lock (Running)
            {
                if (Running.ContainsKey(id))
                {
                    taskToAbort = Running[id];
                    Running.Remove(id);
                }
            }

            if (taskToAbort != null)
            {
                taskToAbort.Abort();
            }

            lock (Pending)
            {
                if (Pending.ContainsKey(id))
                {
                    Pending.Remove(id);
                }
            }

            lock (Ready)
            {
                if (Ready.ContainsKey(id))
                {
                    Ready.Remove(id);
                }
            }

            return true;
        }

        /// <summary>
        /// Abort all - graceful
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CancelAll()
        {

            // Aborts every running job while holding the Running lock, then empties all three
            // dictionaries. No idle event is raised, and the counters are not reset here.
            lock (Running)
            {
                if (Running.Count > 0)
                {
                    foreach (KeyValuePair<int, Job> kvp in Running)
                    {
                        kvp.Value.Abort();

                        if (Running.Count == 0)
                        {
                            break;
                        }
                    }

                    Running.Clear();
                }
            }

            lock (Pending)
            {
                Pending.Clear();
            }

            lock (Ready)
            {
                Ready.Clear();
            }
        }

        /// <summary>
        /// Gets the progress counters and the percentage complete
        /// </summary>        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GetProgress(out int started, out int submitted, out int percent)
        {
            // The counters are read without a lock. Example: 3 started out of 4 submitted gives
            // 300 / 4 = 75; with nothing submitted, the result is 100.
            started = startedCount;
            submitted = submittedCount;

            if (submittedCount == 0)
            {
                percent = 100;
            }
            else
            {
                percent = (startedCount * 100) / submittedCount;
            }
        }

        public string DescribeRunning()
        {
            // Builds one formatted entry per running job, in ascending id order, under the Running
            // lock so the set cannot change partway through.
            lock (Running)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<int, Job> kvp in Running)
                {
                    sb.AppendFormat(App2.ResourceStrings.RunningJobFormat(), kvp.Value.GetName(), kvp.Value.Status.ToString());
                }

                return sb.ToString();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnJobCompleted(object sender, ITaskInfo info)
        {
            // Removes the finished job from Running and disposes it, then refills slots. A job
            // that was already cancelled or suspended is no longer in Running, so it is not
            // disposed here, but FillRunningSlots still runs.
            Job taskToRemove = null;
            lock (Running)
            {
                if (info != null)
                {
                    if (Running.ContainsKey(info.TaskId))
                    {
                        taskToRemove = Running[info.TaskId];
                        Running.Remove(info.TaskId);
                    }
                }
            }

            if (taskToRemove != null)
            {
                taskToRemove.Dispose();
            }

            // work more tasks
            FillRunningSlots();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnJobSuspended(object sender, ITaskInfo info)
        {
            // Sends the job back to Pending rather than Ready, so it waits for another Release.
            // Pending.Add throws if that id is already in Pending.
            Job taskToRemove = null;
            lock (Running)
            {
                if (info != null)
                {
                    if (Running.ContainsKey(info.TaskId))
                    {
                        taskToRemove = Running[info.TaskId];
                        Running.Remove(info.TaskId);
                    }
                }
            }

            if (taskToRemove != null)
            {
                // put it back in main queue                
                lock (Pending)
                {
                    Pending.Add(info.TaskId, taskToRemove);
                }
            }

            // work more tasks
            FillRunningSlots();
        }

        #endregion
        #region Implementors
        /// <summary>
        /// Only sets the flag. Running jobs continue, and Submit and Release still move jobs into
        /// Ready, but FillRunningSlots starts none of them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Stop()
        {
            // prevent new tasks from starting
            stopped = true;
        }
        #endregion

    }
}
