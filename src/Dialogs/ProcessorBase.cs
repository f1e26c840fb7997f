using System;

namespace Dialogs
{
    /// <summary>
    /// Base class for processors that filter and format items.
    /// </summary>
    public abstract class ProcessorBase : Core.TaskBase, App.Model.Binding, App.Model.IBatchProcessor
    {
        #region Properties (5) 

        /// <summary>
        /// Gets or sets the closed flag (e.g. whether the processor
        /// has been closed or not).  If the processor has been
        /// closed, it must not process any items.
        /// </summary>
        private bool closed = false;
        /// <summary>
        /// Gets or sets the in event flag (e.g. whether the processor
        /// is experiencing reentrancy of Process or not).  If the processor
        /// is getting reentrancy, it must skip processing any items.
        /// </summary>
        private bool inEvent = false;

        /// <summary>
        /// Gets the name of the processor
        /// </summary>
        private string name;

        /// <summary>
        /// Gets or sets the priority threshold for the processor instance
        /// </summary>
        private App.Model.ViewState priority;

        /// <summary>
        /// Gets or sets the error log for the processor instance
        /// </summary>
        private App.Model.ErrorLog errorLog;

        /// <summary>
        /// Gets or sets the formatter for the processor instance
        /// </summary>
        private App.Model.ItemFormatter formatter;
        /// <summary>
        /// Gets or sets the filter
        /// </summary>
        private Core.FilterNode filterHead;
        /// <summary>
        /// Gets or sets the last node used in the filtering chain
        /// for performance reasons
        /// </summary>

        private Core.FilterNode filterTail;
        #endregion Properties 

        #region Constructors (2) 

        /// <summary>
        /// Create a new instance of a ProcessorBase class
        /// </summary>
        protected ProcessorBase()
        {
            errorLog = new App.Components.NamedTrace(this.GetType().Name);             
        }

        /// <summary>
        /// Finalizes an instance of the ProcessorBase class
        /// </summary>
        ~ProcessorBase()
        {
            // A processor finalized without Close reports a warning with its name and closes
            // itself, so OnClose then runs on the finalizer thread.
            bool d = closed; // Disposed

            // make sure we were disposed!
            if (!d)
            {
                Exporting.ErrorReporter.ReportWarning(App2.ResourceStrings.NotClosedPrefix() + name + App2.ResourceStrings.MessageSuffix());
                Close();
            }
        }
        #endregion Constructors 

        #region Methods and Funcs (26) 

        /// <summary>
        /// This is false here, so the base class processes items without a formatter. A subclass
        /// that returns true makes CanFormat require one.
        /// </summary>
        protected virtual bool SupportsDefaultFormat
        {
            get
            {
                bool bApplyMaximumSizeAndPing = false;

                return bApplyMaximumSizeAndPing;
            }
        }

        /// <summary>
        /// Gets or sets the priority threshold for this processor
        /// </summary>
        public App.Model.ViewState Priority
        {
            get
            {
                App.Model.ViewState lvl = this.priority;
                return lvl;
            }
            set
            {
                this.priority = value;
            }
        }

        /// <summary>
        /// Gets or sets the error log
        /// </summary>
        public virtual App.Model.ErrorLog ErrorLog
        {
            get
            {
                App.Model.ErrorLog ueh = this.errorLog;
                return ueh;
            }
            // A null value is reported and ignored, so the log set in the constructor or last
            // assigned stays in place.
            set
            {
                lock (this)
                {
                    if (value != null)
                    {
                        this.errorLog = value;
                    }
                    else
                    {
                        Exporting.ErrorReporter.ReportError(App2.ResourceStrings.NullErrorLogMessage());
                    }
                }
            }
        }

        /// <summary>
        /// Appends a filter to the filter chain
        /// </summary>
        /// <param name="pFilter"></param>
        public virtual void AppendFilter(Core.FilterNode pFilter)
        {
            // filterTail is kept so that appending does not have to walk the chain.
            if (pFilter == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.FilterParameterName());
            }
            else if (this.filterHead == null)
            {
                // add filter chain
                this.filterHead = this.filterTail = pFilter;
            }
            else
            {
                // add filters to the chain
                // work out the last node of the chain
                this.filterTail.SetNext(pFilter);
                this.filterTail = pFilter;
            }
        }

        /// <summary>
        /// Clear the filter chain!
        /// </summary>
        public virtual void ClearFilters()
        {
            // Only the processor's references are cleared; the links between the nodes are left as
            // they were.
            this.filterHead = this.filterTail = null;
        }
        
        /// <summary>
        /// Gets the filter chain
        /// </summary>
        public virtual Core.FilterNode FilterChain
        {
            get
            {
                Core.FilterNode uet = this.filterHead;
                return uet;
            }
        }

        public virtual App.Model.ItemFormatter Formatter
        {
            get
            {
                App.Model.ItemFormatter uei = this.formatter;
                return uei;
            }
            set
            {
                this.formatter = value;
            }
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Gets or sets the name of the processor
        /// </summary>
        public string Name
        {
            get
            {
                string uej = this.name;
                return uej;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Closes the processor.
        /// </summary>
        public void Close()
        {
            // OnClose runs at most once. closed is set only after OnClose returns, so if OnClose
            // throws, the processor stays open and a later Close calls it again.
            lock (this)
            {
                bool uek = closed; // Disposed
                if (!uek)
                {
                    OnClose();
                    closed = true;
                }
            }
        }

        /// <summary>
        /// Processes a single item
        /// </summary>
        /// <param name="pValue"></param>
        public void Process(App.Model.Request2 pValue)
        {
            // lock(this) serializes calls from different threads. Because a lock is reentrant on
            // one thread, it is inEvent that stops ProcessItem or a filter from calling Process
            // again; such a nested item is dropped, not queued.
            lock (this)
            {
                //get the disposed value
                bool d = this.closed;

                // this processor has been disposed
                if (d)
                {
                    this.ErrorLog.Write(
                        App2.ResourceStrings.ClosedPrefix() +
                        this.name +
                        App2.ResourceStrings.MessageSuffix());
                    return;
                }

                // skip reentrant calls
                if (this.inEvent)
                {
                    return;
                }

                // Exceptions from the filters, CanFormat or ProcessItem are written to ErrorLog
                // and not rethrown to the caller.
                try
                {
                    // Set the in event flag
                    this.inEvent = true;

                    // Check the filter
                    if (this.PassesFilters(pValue)
                    && this.CanFormat())
                    {
                        this.ProcessItem(pValue);
                    }
                }
                catch (System.Exception ex)
                {
                    this.ErrorLog.Write(
                        App2.ResourceStrings.ProcessFailedMessage(),
                        ex);
                }
                finally
                {
                    // Free the in event flag
                    this.inEvent = false;
                }
            }
        }

        /// <summary>
        /// Processes a group of items
        /// </summary>
        /// <param name="values"></param>
        public void Process(App.Model.Request2[] values)
        {
            // Same rules as the single-item overload. The array is read inside the try block, so a
            // null array or a null element is logged and the whole batch is skipped.
            lock (this)
            {
                // The closed flag
                bool c = closed; // Disposed
                if (c)
                {
                    ErrorLog.Write(App2.ResourceStrings.ClosedPrefix() + name + App2.ResourceStrings.MessageSuffix());
                    return;
                }

                // skip reentrant calls
                if (inEvent)
                {
                    return;
                }

                inEvent = true;
                try
                {
                    // Filter the items
                    System.Collections.ArrayList filtered = new System.Collections.ArrayList(values.Length);
                    foreach (App.Model.Request2 p in values)
                    {
                        if (PassesFilters(p))
                        {
                            filtered.Add(p);
                        }
                    }

                    // When nothing passes, CanFormat and ProcessItems are skipped, so no
                    // missing-formatter error is logged.
                    if (filtered.Count > 0 && CanFormat())
                    {
                        ProcessItems((App.Model.Request2[])filtered.ToArray(typeof(App.Model.Request2)));
                    }
                }
                catch (System.Exception ex)
                {
                    ErrorLog.Write(
                        App2.ResourceStrings.ProcessItemsFailedMessage(),
                        ex);
                }
                finally
                {
                    inEvent = false;
                }
            }
        }

        /// <summary>
        /// Checks the item against the priority threshold and the filter chain
        /// </summary>
        /// <param name="msg"></param>
        protected virtual bool PassesFilters(App.Model.Request2 msg)
        {
            // The threshold is checked first. In the chain, Denied rejects, Allowed accepts
            // without asking later filters, and Neutral moves on; reaching the end of the chain
            // accepts.
            bool bPassChecks = this.IsAboveThreshold(msg.GetLevel());
            if (bPassChecks)
            {
                Core.FilterNode filter = this.FilterChain;
                while (filter != null)
                {
                    switch (filter.Decide(msg))
                    {
                        case App.Model.FilterResult.Denied:
                            return false;
                        case App.Model.FilterResult.Allowed:
                            filter = null;
                            break;
                        case App.Model.FilterResult.Neutral:
                            filter = filter.GetNext();
                            break;
                    }
                }
                return true;
            }
            return false;
        }

        protected virtual bool IsAboveThreshold(App.Model.ViewState lvl)
        {
            // A null Priority lets every level through.
            return (this.priority == null || lvl >= this.priority);
        }

        /// <summary>
        /// Process the item
        /// </summary>
        /// <param name="msg"></param>
        protected abstract void ProcessItem(App.Model.Request2 msg);

        /// <summary>
        /// Process the group of items
        /// </summary>
        /// <param name="values"></param>
        protected virtual void ProcessItems(App.Model.Request2[] values)
        {
            foreach (App.Model.Request2 msg in values)
            {
                ProcessItem(msg);
            }
        }

        protected virtual void OnClose()
        {
        }

        protected virtual bool CanFormat()
        {
            bool toRet = true;
            // This passes when a formatter is set or the processor does not need one. Every
            // failing call writes to ErrorLog.
            toRet = (this.formatter != null || !this.SupportsDefaultFormat);
            if (!toRet)
            {
                this.ErrorLog.Write(App2.ResourceStrings.NoFormatterPrefix() + this.name + App2.ResourceStrings.MessageSuffix());
            }

            return toRet;
        }

        private Exporting.TextBuffer buffer = null;
        protected string FormatItem(App.Model.Request2 msg)
        {
            // The buffer is created once with the invariant culture and reset for each item. Calls
            // through Process hold lock(this), so they never use it at the same time.
            if (this.buffer == null)
            {
                this.buffer = new Exporting.TextBuffer(System.Globalization.CultureInfo.InvariantCulture);
            }

            this.buffer.Reset(LargeBufferSize, SmallBufferSize);

            this.WriteItem(this.buffer, msg);
            string formattedString = this.buffer.ToString();
            return formattedString;
        }

        /// <summary>
        /// Throws when no formatter is set. The stack trace follows the formatted item on its own
        /// line, but only when the formatter includes traces and the item has a non-empty one.
        /// </summary>
        protected void WriteItem(System.IO.TextWriter wout, App.Model.Request2 msg)
        {
            // Form the item
            if (this.formatter == null)
            {
                throw new InvalidOperationException(App2.ResourceStrings.NoFormatterMessage());
            }
            else if (this.formatter.IncludesStackTrace())
            {
                string stack = msg.GetStackTrace();
                if (stack != null && stack.Length > 0)
                {
                    this.formatter.Format(wout, msg);
                    wout.WriteLine(stack);
                }
                else
                {
                    this.formatter.Format(wout, msg);
                }
            }
            else
            {

                this.formatter.Format(wout, msg);
            }
        }

        private const int SmallBufferSize = 256;

        private const int LargeBufferSize = 1024;
        #endregion Methods and Funcs 
    }
}
