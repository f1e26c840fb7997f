using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace App.Xml {
	public class ProcessUsage {
		public struct SystemTime {
			[MarshalAs(UnmanagedType.U2)]
			public short Year;
			[MarshalAs(UnmanagedType.U2)]
			public short Month;
			[MarshalAs(UnmanagedType.U2)]
			public short DayOfWeek;
			[MarshalAs(UnmanagedType.U2)]
			public short Day;
			[MarshalAs(UnmanagedType.U2)]
			public short Hour;
			[MarshalAs(UnmanagedType.U2)]
			public short Minute;
			[MarshalAs(UnmanagedType.U2)]
			public short Second;
			[MarshalAs(UnmanagedType.U2)]
			public short Milliseconds;
		}

		public struct ProcessEntry {
			//size of structure, in bytes.
			public uint Size;
			//This process's usage count.
			public uint UsageCount;
			//Process identifier.
			public uint ProcessId;
			//Default heap identifier for process's main thread.
			public IntPtr DefaultHeapId;
			//Module identifier of the process.
			public uint ModuleId;
			//Thread count. The number of execution threads started by the process.
			public uint ThreadCount;
			//The identifier of the process that created this one (its parent process).
			public uint ParentProcessId;
			//The base priority of any threads created by the process.
			public int PriorityClassBase;
			//Reserved; do not use.
			public uint Flags;
			//Path of the executable file of the process.
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
			public string ExeFileName;
		}


		/// <summary>
		/// The FILETIME fields are filled by GetProcessTimes, and Convert derives the DateTime
		/// fields from them.
		/// </summary>
		public struct ProcessTimes {
			public DateTime CreationTime, ExitTime, KernelTime, UserTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME CreationFileTime, ExitFileTime, KernelFileTime, UserFileTime;
			public void Convert() {
				this.CreationTime = this.ToDateTime(this.CreationFileTime);
				this.ExitTime = this.ToDateTime(this.ExitFileTime);
				this.KernelTime = this.ToDateTime(this.KernelFileTime);
				this.UserTime = this.ToDateTime(this.UserFileTime);
			}
			private DateTime ToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime) {
				try {
					// The halves are signed ints, so the low half is read as unsigned and a negative
					// high half is clamped to 0 before a sign-extended combine would corrupt the value.
					if (fileTime.dwHighDateTime < 0) fileTime.dwHighDateTime = 0;

					long ticks = (long)fileTime.dwHighDateTime << 32 | (long)(uint)fileTime.dwLowDateTime;
					return DateTime.FromFileTimeUtc(ticks);
				} catch {
					// Values out of DateTime range give default(DateTime) instead of an exception.
					return default;
				}
			}
		}


		public class NativeMethods {
			public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);
			public static readonly IntPtr InvalidHandleSentinel = new IntPtr(-1); // INVALID_HANDLE_VALUE
			public const int ProcessEntrySize = 296; // Size, in bytes, of the process entry structure
			public const uint SnapshotProcess = 0x00000002; // dwFlags to indicate that we want to enumerate processes
			public const uint ProcessAllAccess = 0x000F0000 | 0x00100000 | 0xFFF;

			[DllImport("kernel32.dll", EntryPoint = "CreateToolhelp32Snapshot", SetLastError = true)]
			public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processId);

			[DllImport("kernel32.dll", EntryPoint = "Process32First")]
			public static extern bool Process32First(IntPtr snapshot, ref ProcessUsage.ProcessEntry entry);

			[DllImport("kernel32.dll", EntryPoint = "Process32Next")]
			public static extern bool Process32Next(IntPtr snapshot, ref ProcessUsage.ProcessEntry entry);

			[DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
			public static extern bool CloseHandle(IntPtr handle);

			[DllImport("kernel32.dll", EntryPoint = "OpenProcess")]
			public static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, uint processId);

			[DllImport("kernel32.dll", EntryPoint = "GetProcessTimes")]
			public static extern bool GetProcessTimes(IntPtr process, out System.Runtime.InteropServices.ComTypes.FILETIME creationTime, out System.Runtime.InteropServices.ComTypes.FILETIME exitTime, out System.Runtime.InteropServices.ComTypes.FILETIME kernelTime, out System.Runtime.InteropServices.ComTypes.FILETIME userTime);
		}

		public uint ProcessId;
		public string ProcessName;
		long lastKernelTime, lastUserTime;
		DateTime lastSampleTime;
		public string UsageText;
		public int ThreadCount;
		/// <summary>
		/// kernelTime and userTime are 100 ns FILETIME counts, the same unit as DateTime ticks.
		/// </summary>
		public ProcessUsage(uint processId, string processName, long kernelTime, long userTime) {
			this.ProcessId = processId;
			this.ProcessName = processName;

			this.lastKernelTime = kernelTime;
			this.lastUserTime = userTime;
			this.lastSampleTime = DateTime.Now;
		}
		public float SampleUsage(long kernelTime, long userTime) {
			long kernelDelta = kernelTime - this.lastKernelTime;
			long userDelta = userTime - this.lastUserTime;

			DateTime now = DateTime.Now;
			// The sleep avoids a zero interval when two samples fall in the same clock tick.
			if (now.Ticks == lastSampleTime.Ticks) {
				System.Threading.Thread.Sleep(10);
				now = DateTime.Now;
			}

			long elapsed = now.Ticks - this.lastSampleTime.Ticks;
			if (elapsed == 0) {
				elapsed = 1;
			}

			// CPU ticks over wall ticks, times 100. For 500000 CPU ticks over 1000000 ticks this
			// is 50. The integer division drops the fraction, and the result can go above 100 on
			// several cores.
			float usage = (float)(((kernelDelta + userDelta) * 100) / elapsed);
			this.UsageText = usage.ToString() + App2.ResourceStrings.afpy();

			// The baseline moves to this sample, so the next call measures only the interval since
			// now.
			this.lastKernelTime = kernelTime;
			this.lastUserTime = userTime;
			this.lastSampleTime = now;

			// The clamp comes after UsageText is set, so a negative value can still show in the
			// text.
			if (usage < 0) usage = 0;

			return usage;
		}
	}
}
