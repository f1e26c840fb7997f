namespace Core {
    //
    // Core.ThreadRunner: the delegate it runs and the caller's callback.
    //
    using App.Model;
    using System;
    using System.Threading;

    public partial class ThreadRunner {
        private ParameterizedThreadStart parameterizedStart;
        private ThreadStart start;
        private object state;
        private EventHandler<ITaskInfo> callback;

        public void AddCallback(EventHandler<ITaskInfo> value) {
            this.callback += value;
        }

        /// <summary>
        /// The caller's callback runs after the completion handlers, so the scheduler has already
        /// taken the job out of Running: a caller that counts running jobs sees this one as done.
        /// </summary>
        protected override void Complete() {
            base.Complete();
            EventHandler<ITaskInfo> handler = this.callback;
            if (handler != null) {
                handler(this, this);
            }
        }
    }
}
