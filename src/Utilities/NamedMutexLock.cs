/*
 * Holds cross-process named mutexes for a set of directories from construction until Dispose,
 * typically inside a using block. Each directory becomes a normalized mutex name with a fixed
 * prefix. A single mutex is waited on directly, while several are taken under the shared akgx()
 * mutex, so only one multi-directory acquisition runs at a time. DebugLogger.LogValues records the
 * names before waiting, after acquiring and on release.
 */
#define DebugHelper

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Utilities
{
    public class NamedMutexLock : IDisposable
    {
        private string lockNames = string.Empty;
        private List<string> normalizedNames = new List<string>();
        private List<Mutex> mutexes = new List<Mutex>();
        private bool locked = false;
        public bool IsLocked()
        {
            return locked;
        }

        public NamedMutexLock(params string[] directories)
        {
            foreach (string dir in directories)
            {
                // Lowercasing, trimming, NormalizeDirectory and the two replacements make paths
                // that differ only in case or surrounding spaces share one mutex name, prefixed
                // with akgt().
                string name = dir.ToLower();
                name = name.Trim();
                name = FileHelper.NormalizeDirectory(name);
                name = name.Replace(App2.ResourceStrings.afbi(), App2.ResourceStrings.afav());
                name = name.Replace(App2.ResourceStrings.aiad(), App2.ResourceStrings.afem());
                normalizedNames.Add(name);
                string key = App2.ResourceStrings.akgt() + name;
                // With initiallyOwned false, this opens the existing mutex of that name or creates
                // it, without taking ownership yet.
                Mutex mtx = new Mutex(false, key);
                mutexes.Add(mtx);

                if (lockNames.Length > 0)
                {
                    lockNames += App2.ResourceStrings.agqr();
                }
                lockNames += name;
            }

            DebugLogger.LogValues(App2.ResourceStrings.akgu(), App2.ResourceStrings.akgv(), lockNames);

            if (mutexes.Count == 1)
            {
                locked = Acquire(mutexes[0]);
            }
            else
            {
                AcquireAll();
            }
            DebugLogger.LogValues(App2.ResourceStrings.akgu(), App2.ResourceStrings.akgw(), lockNames);
        }

        /// <summary>
        /// This spins with a zero timeout while pumping Windows messages, so the UI stays
        /// responsive while waiting. The return value is true once the mutex is owned, including
        /// when the wait ends through AbandonedMutexException.
        /// </summary>
        private bool Acquire(Mutex mtx)
        {
            try
            {
                // There is no timeout, so this blocks until the mutex is free, and
                // Application.DoEvents can run other UI handlers on this thread during the wait.
                while (mtx.WaitOne(0, false) == false)
                {
                    try
                    {
                        Application.DoEvents();
                    }
                    catch (Exception x)
                    {
                        Debug.WriteLine(x);
                    }
                    Thread.Sleep(0);
                }
                return true;
            }
            catch (AbandonedMutexException)
            {
                return true;
            }
        }

        private void AcquireAll()
        {
            Mutex combindMutext = null;
            try
            {
                combindMutext = new Mutex(false, App2.ResourceStrings.akgx());
                bool ignore = Acquire(combindMutext);
                // Acquire only returns true or throws, so locked ends true as soon as any
                // directory mutex is held.
                locked = false;

                foreach (Mutex mtx in mutexes)
                {
                    ignore = Acquire(mtx);
                    locked |= ignore;
                }
            }
            catch
            {
                // On an exception every directory mutex is released; ReleaseAll ignores those this
                // thread never acquired.
                ReleaseAll();
            }
            finally
            {
                // The combined mutex is held only while acquiring, not for the life of the lock.
                combindMutext.ReleaseMutex();
            }
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through IDisposable, as a using
        /// block calls it.
        /// </summary>
        void IDisposable.Dispose()
        {
            //
            // release the mutex
            //

            ReleaseAll();
            DebugLogger.LogValues(App2.ResourceStrings.akgu(), App2.ResourceStrings.akgy(), lockNames);
        }

        private void ReleaseAll()
        {
            foreach (Mutex mtx in mutexes)
            {
                try
                {
                    // ReleaseMutex throws ApplicationException when the calling thread does not
                    // own the mutex, so a release from another thread or after a failed wait is
                    // skipped.
                    mtx.ReleaseMutex();
                }
                catch (ApplicationException)
                {
                }
            }
        }
    }
}
