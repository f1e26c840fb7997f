using System;
using System.Collections.Generic;

namespace Concurrency
{
    /// <summary>
    /// The host window handles (the console or parent window) that the borderless forms were
    /// opened for, each kept once.
    /// </summary>
    public static class HandleRegistry
    {
        private static readonly List<IntPtr> handles = new List<IntPtr>();

        public static void Register(IntPtr handle)
        {
            lock (handles)
            {
                if (!handles.Contains(handle))
                {
                    handles.Add(handle);
                }
            }
        }

        public static void tbf(IntPtr handle)
        {
            Register(handle);
        }
    }
}
