using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace App.Networking
{
    /// <summary>
    /// Finds the process listening on a local TCP port: the system's TCP table on Windows,
    /// /proc/net/tcp elsewhere.
    /// </summary>
    internal static class TcpConnectionTable
    {
        /// <summary>
        /// "name:pid" of the process listening on the port, "pid" when only that is known, or
        /// null when nothing listens there.
        /// </summary>
        internal static string DescribePortOwner(int port)
        {
            int processId;
            try
            {
                processId = Environment.OSVersion.Platform == PlatformID.Win32NT ? FindWindowsListener(port) : FindProcListener(port);
            }
            catch (Exception ex)
            {
                // Without a table the port is taken as free; binding will tell otherwise.
                AppRuntime.Log.Write("The TCP table could not be read: {0}", ex.Message);
                return null;
            }
            if (processId == -1)
            {
                return null;
            }
            if (processId == -2)
            {
                return "?";
            }
            try
            {
                return Process.GetProcessById(processId).ProcessName + ":" + processId;
            }
            catch (Exception)
            {
                return processId.ToString();
            }
        }

        /// <summary>
        /// The owner of a listening socket from /proc/net/tcp(6): the socket's inode is looked up
        /// among the open files of the processes this user may see.
        /// </summary>
        private static int FindProcListener(int port)
        {
            string inode = null;
            foreach (string table in new string[] { "/proc/net/tcp", "/proc/net/tcp6" })
            {
                if (!File.Exists(table))
                {
                    continue;
                }
                string[] lines = File.ReadAllLines(table);
                for (int i = 1; i < lines.Length && inode == null; i++)
                {
                    string[] fields = lines[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // local_address is hex "addr:port"; state 0A is LISTEN.
                    if (fields.Length > 9 && fields[3] == "0A" && Convert.ToInt32(fields[1].Substring(fields[1].IndexOf(':') + 1), 16) == port)
                    {
                        inode = fields[9];
                    }
                }
            }
            if (inode == null)
            {
                return -1;
            }
            string target = "socket:[" + inode + "]";
            foreach (string processDirectory in Directory.GetDirectories("/proc"))
            {
                int processId;
                if (!int.TryParse(Path.GetFileName(processDirectory), out processId))
                {
                    continue;
                }
                try
                {
                    foreach (string descriptor in Directory.GetFiles(Path.Combine(processDirectory, "fd")))
                    {
                        if (ReadLink(descriptor) == target)
                        {
                            return processId;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Listening, but in a process this user may not look into.
            return -2;
        }

        [DllImport("libc", EntryPoint = "readlink", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string ReadLink(string path)
        {
            byte[] buffer = new byte[256];
            int length = readlink(path, buffer, buffer.Length);
            return length > 0 ? System.Text.Encoding.ASCII.GetString(buffer, 0, length) : null;
        }

        private const int AF_INET = 2;

        private const int TCP_TABLE_OWNER_PID_LISTENER = 3;

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr table, ref int size, bool sort, int addressFamily, int tableClass, uint reserved);

        /// <summary>
        /// The owner from the IPv4 listener table: rows of state, local address, local port,
        /// remote address, remote port and process id.
        /// </summary>
        private static int FindWindowsListener(int port)
        {
            int size = 0;
            GetExtendedTcpTable(IntPtr.Zero, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_LISTENER, 0);
            IntPtr table = Marshal.AllocHGlobal(size);
            try
            {
                if (GetExtendedTcpTable(table, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_LISTENER, 0) != 0)
                {
                    return -1;
                }
                int rows = Marshal.ReadInt32(table);
                for (int i = 0; i < rows; i++)
                {
                    IntPtr row = IntPtr.Add(table, 4 + i * 24);
                    int localPort = IPAddress.NetworkToHostOrder((short)Marshal.ReadInt32(row, 8)) & 0xFFFF;
                    if (localPort == port)
                    {
                        return Marshal.ReadInt32(row, 20);
                    }
                }
                return -1;
            }
            finally
            {
                Marshal.FreeHGlobal(table);
            }
        }
    }

    /// <summary>
    /// Tells ProxyHost who holds the proxy's port.
    /// </summary>
    internal static class PortChecker
    {
        internal static string GetPortOwner(int port)
        {
            return TcpConnectionTable.DescribePortOwner(port);
        }
    }
}
