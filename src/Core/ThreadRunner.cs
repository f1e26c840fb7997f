/*
 * Runs a thread start delegate as a Job. The parameterized delegate with its stored state is
 * preferred, then the plain one, and if neither is set nothing runs. Exceptions are printed to the
 * console and logged as errors rather than rethrown, and Complete is called in every case.
 */
namespace Core {
    //
    // Core.ThreadRunner
    //
    using App2;
    using App.Model;
    using System;
    using System.Threading;
    
    public partial class ThreadRunner : Job {
        public ThreadRunner(ParameterizedThreadStart start, object state) {
            this.parameterizedStart = start;
            this.state = state;
        }
        
        public ThreadRunner(ThreadStart start) {
            this.start = start;
        }
        
        /// <summary>
        /// Nothing is held that needs releasing.
        /// </summary>
        public override void Dispose() {
        }
        
        public override void Run() {
            try {
                if (this.parameterizedStart != null) {
                    this.parameterizedStart(this.state);
                } else if (this.start != null) {
                    this.start();
                }
            } catch (Exception ex) {
                Console.WriteLine(String.Format(ResourceStrings.ThreadErrorFormat(), ex.Message, ex.StackTrace));
                Logger.Log(String.Format(ResourceStrings.ThreadErrorFormat(), ex.Message, ex.StackTrace), Logger.LogLevel.Error, ex);
            } finally {
                this.Complete();
            }
        }
    }
}
