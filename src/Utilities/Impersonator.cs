/*
 * Runs code under another Windows account for the lifetime of an instance. The constructor logs
 * the account on, duplicates the resulting token and starts impersonating with it, and Dispose
 * undoes the impersonation. Wrapping the work in a using block ties the undo to the end of the
 * block. Construction either finishes with impersonation active or throws a Win32Exception
 * carrying the last Win32 error. In both cases the token handles opened during the attempt are
 * closed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Utilities
{
    /// <summary>
    /// 다른 사용자 계정으로 가장
    /// </summary>
    public class Impersonator : IDisposable
    {
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        private const int LOGON32_LOGON_INTERACTIVE = 2;

        /// <summary>
        /// 로그온
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int LogonUser(String lpszUsername, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        /// <summary>
        /// 중복 토큰
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool RevertToSelf();

        /// <summary>
        /// 핸들 닫기
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Set only once Impersonate has succeeded, and StopImpersonation skips Undo while it is
        /// null.
        /// </summary>
        private WindowsImpersonationContext FImpersonationContext = null;

        public Impersonator(String sUsername, String sDomain, String sPassword)
        {
            StartImpersonation(sUsername, sDomain, sPassword);
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            StopImpersonation();
        }

        /// <summary>
        /// 가장 시작
        /// </summary>
        private void StartImpersonation(String sUsername, String sDomain, String sPassword)
        {

            WindowsIdentity wid = null;
            IntPtr hToken = IntPtr.Zero;
            IntPtr hDupedToken = IntPtr.Zero;

            try
            {
                // RevertToSelf drops any impersonation already on the thread, so the logon and the
                // duplication run as the process's own identity. If it fails, the outermost throw
                // fires.
                if (RevertToSelf())
                {
                    if (LogonUser(sUsername, sDomain, sPassword, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref hToken) != 0)
                    {
                        // The WindowsIdentity is built from the duplicated token, not from the
                        // logon token. The second argument is the level passed to DuplicateToken.
                        if (DuplicateToken(hToken, 2, ref hDupedToken) != 0)
                        {
                            wid = new WindowsIdentity(hDupedToken);
                            FImpersonationContext = wid.Impersonate();

                            return;
                        }
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            finally
            {
                // The finally block runs after the early return too, so both raw token handles are
                // closed whether or not impersonation started.
                if (hToken != IntPtr.Zero)
                    CloseHandle(hToken);

                if (hDupedToken != IntPtr.Zero)
                    CloseHandle(hDupedToken);

            }
        }

        /// <summary>
        /// 가장 종료
        /// </summary>
        private void StopImpersonation()
        {
            if (this.FImpersonationContext != null)
                FImpersonationContext.Undo();
        }
    }
}
