/*
 * Starts the Windows Forms application. It registers handlers that log and show errors raised on
 * the UI thread and elsewhere, swaps in a pending file beside the executable, then shows a splash
 * screen while it checks for another running copy through a named mutex. If the mutex cannot be
 * taken within 20 ms, the running copy's window is located and sent a message instead of a new
 * copy starting. Otherwise the default web proxy is cleared and MainForm runs until it closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Articles
{
    static class Program
    {
        internal static SplashScreen SplashForm;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // CatchException mode routes UI-thread exceptions to OnThreadException instead of
            // ending the process; both handlers are attached before any form is created.
            Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
            // Runs before the instance check, so even a copy that exits early because another is
            // running still performs the swap.
            ReplacePendingFile();
            SplashForm = new SplashScreen();
            SplashForm.Show();
            
            // Now do single instance check using the Mutex
            SplashForm.SetStatus(App2.ResourceStrings.afrp());
            string mutexName = App2.ResourceStrings.afrq();
            Mutex mutex;
            try
            {
                // If creating the named mutex throws, the splash is closed, the error is shown and
                // the program ends without a main window.
                mutex = new Mutex(false, mutexName);
            }
            catch (Exception error)
            {
                SplashForm.Close();
                System.Windows.Forms.MessageBox.Show(App2.ResourceStrings.afrr() + error.Message, App2.ResourceStrings.afez());
                return;
            }
            using (mutex)
            {
                // The 20 ms wait is the whole test. Failure means another holder has the mutex;
                // success means this process owns it while MainForm runs, since the using block
                // wraps Application.Run.
                if (!mutex.WaitOne(20, false))
                {
                    System.Collections.Generic.List<WindowEnumerator.WindowInfo> windows = WindowEnumerator.FindWindows(0, Database.ApplicationName, App2.ResourceStrings.afav());
                    if (windows.Count > 0)
                    {
                        // Only the first matching window is used, and a zero handle means nothing
                        // is sent.
                        IntPtr handle = (IntPtr)windows[0].Handle;   //获取句柄
                        if (handle.ToInt64() != 0)
                        {
                            uint message = 0x0112;
                            IntPtr command = new IntPtr(0xF120);
                            Win32Native.NativeMethods.cdz(handle, message, command, IntPtr.Zero);
                            Win32Native.NativeMethods.cei(handle);
                        }
                    }
                }
                else
                {
                    // With a null default proxy, web requests that set no proxy of their own
                    // connect directly.
                    System.Net.WebRequest.DefaultWebProxy = null;
                    Application.Run(new MainForm());
                }

            }


        }

        /// <summary>
        /// If the source file exists, any existing target is deleted and the source is moved into
        /// its name. A failure at either step is swallowed, so startup continues with whatever
        /// files remain, possibly with the target already deleted.
        /// </summary>
        private static void ReplacePendingFile()
        {
            string sourcePath = AppDomain.CurrentDomain.BaseDirectory + App2.ResourceStrings.afrs();
            string targetPath = AppDomain.CurrentDomain.BaseDirectory + App2.ResourceStrings.afrt();

            if (System.IO.File.Exists(sourcePath))
            {
                try
                {
                    if (System.IO.File.Exists(targetPath))
                        System.IO.File.Delete(targetPath);
                    System.IO.File.Move(sourcePath, targetPath);
                }
                catch { }
            }
        }

        static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // 确保异常能被写入到日志文件中
            App.Model.Logger.Log(App2.ResourceStrings.afru(), App.Model.Logger.LogLevel.Error, e.Exception);
            Dialogs.MessageDialog.ShowMessage(null, e.Exception.Message, App2.ResourceStrings.affc(), App2.ResourceStrings.afav(), true, App2.ResourceStrings.afav());
        }

        /// <summary>
        /// Receives exceptions from threads other than the UI thread; it logs them first and then
        /// shows the same dialog as OnThreadException.
        /// </summary>
        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;
            App.Model.Logger.Log(App2.ResourceStrings.afrv(), App.Model.Logger.LogLevel.Error, exception);
            Dialogs.MessageDialog.ShowMessage(null, exception.Message, App2.ResourceStrings.affc(), App2.ResourceStrings.afav(), true, App2.ResourceStrings.afav());
        }
    }
}
