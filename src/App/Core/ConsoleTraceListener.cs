/*
 * Sends System.Diagnostics trace output to the console. Every overload ends in the two-argument
 * Write, which prints a prefix, the category, a separator and then the message.
 */
using System;
using System.Diagnostics;

namespace App.Core
{
    class ConsoleTraceListener : TraceListener
    {
        public override void Write(string message)
        {
            // With no category given, a resource string is passed as the category, so the prefix
            // and separator are still printed.
            Write(message, App2.ResourceStrings.afav());
        }

        public override void Write(string message, string category)
        {
            Console.Write(App2.ResourceStrings.aldn() + category + App2.ResourceStrings.akqy() + message);
        }

        public override void WriteLine(string message)
        {
            // Both WriteLine overloads append the same resource suffix and reuse Write, so the
            // line ending comes only from that string.
            Write(message + App2.ResourceStrings.agkq());
        }

        public override void WriteLine(string message, string category)
        {
            Write(message + App2.ResourceStrings.agkq(), category);
        }
    }
}
