/*
 * Defining DEBUG and TRACE here keeps the Debug.Write and Trace.Write calls below compiled
 * whatever the build configuration, since those methods are conditional on these symbols. Each
 * processor writes a formatted item, using its logger name as the category, and flushes when
 * immediateFlush is set.
 */
#define DEBUG
#define TRACE
namespace Login {
    //
    // Login.DebugAppender
    //
    using Dialogs;
    using App.Model;
    using System.Diagnostics;
    
    //
    // Login.TraceAppender
    //
    
    public partial class DebugAppender : ProcessorBase {
        protected override void ProcessItem(Request2 item) {
            Debug.Write(this.FormatItem(item), item.GetLoggerName());
            if (this.immediateFlush) {
                Debug.Flush();
            }
        }
    }
    
    public partial class TraceAppender : ProcessorBase {
        protected override void ProcessItem(Request2 item) {
            System.Diagnostics.Trace.Write(this.FormatItem(item), item.GetLoggerName());
            if (this.immediateFlush) {
                System.Diagnostics.Trace.Flush();
            }
        }
    }
}
