/*
 * Configures logging once per process from a resource template and sends every Log and Assert call
 * through Write, which picks a logger by type and dispatches by level. The static constructor runs
 * before any static member is first used, so the log path is in place before Initialize or any Log
 * call reaches LogConfigurator or LogManager. The two exception handlers match the
 * thread-exception and unhandled-exception event signatures and log at Error and Fatal.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace App.Model
{
	public class Logger
	{
		static Logger()
		{
			string template = App2.ResourceStrings.LogConfigTemplate();
			// The log file's base name comes from the AppDomain friendly name after both suffix
			// resources are replaced, so the file name follows the running domain's name.
			string value = AppDomain.CurrentDomain.FriendlyName.Replace(App2.ResourceStrings.AppNameSuffix1(), App2.ResourceStrings.Blank()).Replace(App2.ResourceStrings.AppNameSuffix2(), App2.ResourceStrings.Blank());
			string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, App2.ResourceStrings.LogDirectory(), value + App2.ResourceStrings.LogFileExtension());
			string config = template.Replace(App2.ResourceStrings.LogPathPlaceholder(), logPath);
			string str = App2.ResourceStrings.PathSeparatorToken();
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			// The token is replaced in the whole config after the path is inserted, so every
			// occurrence in the template becomes the platform separator.
			string configText = config.Replace(str, directorySeparatorChar.ToString());
			MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(configText));
			LogConfigurator.Configure(memoryStream);
			memoryStream.Close();
		}

		private Logger()
		{
		}

		public static void Initialize()
		{
			LogConfigurator.Configure();
		}

		public static void Log(string message, Logger.LogLevel level)
		{
			// Type.GetType with false returns null instead of throwing when the default type name
			// cannot be resolved, and that null is passed on as the logger type.
			Logger.Write(message, level, null, System.Type.GetType(App2.ResourceStrings.DefaultLoggerTypeName(), false));
		}

		public static void Log(string message, Logger.LogLevel level, Type type)
		{
			Logger.Write(message, level, null, type);
		}

		public static void Log(string message, Logger.LogLevel level, Exception exception)
		{
			Logger.Write(message, level, exception, Type.GetType(App2.ResourceStrings.DefaultLoggerTypeName(), false));
		}

		public static void Log(string message, Logger.LogLevel level, Exception exception, Type type)
		{
			Logger.Write(message, level, exception, type);
		}

		public static void Assert(bool condition, string message)
		{
			Logger.Assert(condition, message, Type.GetType(App2.ResourceStrings.DefaultLoggerTypeName(), false));
		}

		public static void Assert(bool condition, string message, Type type)
		{
			// A true condition logs nothing; a false one logs the message at Info through the
			// default-type overload.
			if (!condition)
			{
				Logger.Log(message, Logger.LogLevel.Info);
			}
		}

		private static void Write(string message, Logger.LogLevel level, Exception exception, Type type)
		{
			// _log is overwritten on every call with the logger for the given type, so it only
			// ever holds the last one used.
			Logger._log = Exporting.LogManager.GetLogger(type);
			switch (level)
			{
			case Logger.LogLevel.Debug:
				Logger._log.Debug(message, exception);
				return;
			case Logger.LogLevel.Info:
				Logger._log.Info(message, exception);
				return;
			case Logger.LogLevel.Warn:
				Logger._log.Warn(message, exception);
				return;
			case Logger.LogLevel.Error:
				Logger._log.Error(message, exception);
				return;
			case Logger.LogLevel.Fatal:
				Logger._log.Fatal(message, exception);
				return;
			// Levels outside the five named values are dropped without output.
			default:
				return;
			}
		}

		public static void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Exception exception = e.Exception;
			if (exception == null)
			{
				return;
			}
			Logger.Log(App2.ResourceStrings.ThreadExceptionMessage(), Logger.LogLevel.Error, exception);
		}

		public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject can be any object; values that are not an Exception fail the as-cast
			// and are not logged.
			Exception exception = e.ExceptionObject as Exception;
			if (exception == null)
			{
				return;
			}
			Logger.Log(App2.ResourceStrings.UnhandledExceptionPrefix() + e.IsTerminating.ToString() + App2.ResourceStrings.UnhandledExceptionSuffix(), Logger.LogLevel.Fatal, exception);
		}

		private const string DefaultName = "Default";

		private static Parsing.ILog _log;

		public enum LogLevel
		{
			Debug,
			Info,
			Warn,
			Error,
			Fatal,
			/// <summary>
			/// Information and Warning share the values of Info and Warn, so they reach the same
			/// switch cases in Write.
			/// </summary>
			Information = Info,
			Warning = Warn
		}

		public enum LogTarget
		{
			File,
			Console,
			Trace,
			All
		}
	}
}
