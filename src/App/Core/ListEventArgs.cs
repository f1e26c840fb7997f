/*
 * Event payload that carries a list of names, with an optional label, ids and message, and an
 * enabled flag.
 */
using System;
using System.Collections.Generic;

namespace App.Core
{
    public class ListEventArgs : EventArgs
    {
        public List<string> Names;
        public string Label;
        public List<int> Ids;
        public string Message;

        /// <summary>
        /// Defaults to true, so every constructor without an isEnabled argument leaves it true.
        /// Label and Ids are set only by assignment, never by a constructor.
        /// </summary>
        public bool IsEnabled = true;

        public ListEventArgs(List<string> names)
        {
            // The caller's list is stored, not copied.
            this.Names = names;
        }

        public ListEventArgs(List<string> names, bool isEnabled)
        {
            this.Names = names;
            this.IsEnabled = isEnabled;
        }

        public ListEventArgs(List<string> names, string message)
        {
            this.Names = names;
            this.Message = message;
        }

        public ListEventArgs(List<string> names, string message, bool isEnabled)
        {
            this.Names = names;
            this.Message = message;
            this.IsEnabled = isEnabled;
        }

        public ListEventArgs()
        {
        }
    }
}
