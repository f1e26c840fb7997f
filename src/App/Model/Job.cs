using System;
using System.Threading;

namespace App.Model
{
    /// <summary>
    /// A unit of work that JobScheduler runs on a thread of its own. Run does the work and calls
    /// Complete when it ends; the job is its own ITaskInfo for the handlers.
    /// </summary>
    public abstract class Job : ITaskInfo
    {
        private int taskId;
        private Thread thread;
        private EventHandler<ITaskInfo> completed;
        private EventHandler<ITaskInfo> suspended;

        public int TaskId
        {
            get { return taskId; }
        }

        public ThreadState Status
        {
            get
            {
                Thread current = thread;
                return current == null ? ThreadState.Unstarted : current.ThreadState;
            }
        }

        public abstract void Run();

        public abstract void Dispose();

        public void AssignId(int id)
        {
            taskId = id;
        }

        public string GetName()
        {
            return GetType().Name + " " + taskId;
        }

        public void AddCompletedHandler(EventHandler<ITaskInfo> handler)
        {
            completed += handler;
        }

        public void AddSuspendedHandler(EventHandler<ITaskInfo> handler)
        {
            suspended += handler;
        }

        public void Start()
        {
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = GetName();
            thread.Start();
        }

        /// <summary>
        /// Stops the thread. The job counts as suspended, so a scheduler may start it again.
        /// </summary>
        public void Abort()
        {
            Thread current = thread;
            if (current != null && current.IsAlive)
            {
                current.Abort();
            }
            EventHandler<ITaskInfo> handler = suspended;
            if (handler != null)
            {
                handler(this, this);
            }
        }

        protected virtual void Complete()
        {
            EventHandler<ITaskInfo> handler = completed;
            if (handler != null)
            {
                handler(this, this);
            }
        }
    }
}
