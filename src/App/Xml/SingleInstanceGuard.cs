/*
 * Detects or prevents a second instance by creating a named mutex, prefixed with a resource
 * string, and requesting initial ownership. If another holder exists, the guard reports it or,
 * when asked to wait, blocks until owning it; Dispose releases ownership and closes the handle.
 */
using System;
using System.Threading;

using Microsoft.Win32.SafeHandles;

namespace App.Xml {

	public class SingleInstanceGuard : IDisposable {
		private string mutexName;
		private Mutex mutex;
		private bool ownsMutex;
		private bool accessDenied = false;

		public bool IsAccessDenied { get => this.accessDenied; }

		public bool IsAlreadyRunning { get => !this.ownsMutex; }

		public SingleInstanceGuard(string name) : this(name, false) {
		}

		public SingleInstanceGuard(string name, bool wait) {
			this.mutexName = App2.ResourceStrings.akre() + name;

			try {
				this.mutex = new Mutex(true, this.mutexName, out this.ownsMutex);
			} catch (UnauthorizedAccessException) {
				this.accessDenied = true;
			}

			// After access is denied the mutex is null, so waiting is skipped.
			if (!this.ownsMutex && wait && !this.accessDenied) {
				try {
					this.mutex.WaitOne();
				} catch (AbandonedMutexException) {
					// The mutex is acquired even though the previous owner did not release it.
				}
				this.ownsMutex = true;
			}
		}

		public void Dispose() {
			if (!this.accessDenied) {
				if (this.ownsMutex) {
					this.mutex.ReleaseMutex();
				}
				this.mutex.Close();
				this.mutex = null;
			}
		}

		public static bool IsNameInUse(string name) {
			try {
				// Opens the exact name given, without the prefix the constructor adds.
				using (Mutex.OpenExisting(name)) {
					return true;
				}
			} catch (WaitHandleCannotBeOpenedException) {
				return false;
			}
		}
	}
}
