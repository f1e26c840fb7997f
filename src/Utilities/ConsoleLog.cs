/*
 * Writes progress and error lines to the console, each under one shared lock so that a color
 * change, its text and the color reset from one thread never interleave with another thread's
 * output. Item progress lines are built from format templates held in ResourceStrings. The color
 * follows the outcome: the default color for plain status, green when elapsed seconds are given,
 * and red when an exception is given.
 */
using App2;
using System;

namespace Utilities
{
	public static class ConsoleLog
	{
		/// <summary>
		/// Every method here locks this object. The seconds overload calls WriteSuccess while
		/// already holding it, which works because a C# lock can be re-entered by the same thread.
		/// </summary>
		private static readonly object SyncRoot = new object();

		public static void Write(int index, int count, long id, string name, long size, string status)
		{
			lock (SyncRoot)
			{
				// The arguments fill placeholders {0} to {5} in this order, so size is {3} and
				// name is {4}. The template decides which of them appear.
				string message = string.Format(ResourceStrings.ajrh(), index, count, id, size, name, status);
				Console.ResetColor();
				Console.WriteLine(message);
			}
		}

		public static void Write(int index, int count, long id, string name, long size, string status, string details)
		{
			lock (SyncRoot)
			{
				string message = string.Format(ResourceStrings.ajri(), index, count, id, size, name, status, details);
				Console.ResetColor();
				Console.WriteLine(message);
			}
		}

		public static void Write(int index, int count, long id, string name, long size, string status, double seconds)
		{
			lock (SyncRoot)
			{
				string message = string.Format(ResourceStrings.ajrj(), index, count, id, size, name, status, seconds);
				ConsoleLog.WriteSuccess(message);
			}
		}

		public static void Write(int index, int count, long id, string name, long size, string status, double seconds, Exception exception)
		{
			lock (SyncRoot)
			{
				string message = string.Format(ResourceStrings.ajrk(), index, count, id, size, name, status, seconds);
				Console.ForegroundColor = ConsoleColor.Red;
				Console.WriteLine(message);
				Console.WriteLine(exception);
				Console.ResetColor();
			}
		}

		public static void Write(Exception exception)
		{
			lock (SyncRoot)
			{
				Console.ForegroundColor = ConsoleColor.Red;
				Console.WriteLine(exception);
				Console.ResetColor();
			}
		}

		public static void Write(string message, Exception exception)
		{
			lock (SyncRoot)
			{
				Console.ForegroundColor = ConsoleColor.Red;
				Console.WriteLine(message);
				Console.WriteLine(exception);
				Console.ResetColor();
			}
		}

		public static void Write(string message)
		{
			lock (SyncRoot)
			{
				Console.ForegroundColor = ConsoleColor.Red;
				Console.WriteLine(message);
				Console.ResetColor();
			}
		}

		public static void WriteDefault(string message)
		{
			lock (SyncRoot)
			{
				Console.ResetColor();
				Console.WriteLine(message);
			}
		}

		public static void WriteInline(string message)
		{
			lock (SyncRoot)
			{
				Console.ForegroundColor = ConsoleColor.Yellow;
				string suffix = ResourceStrings.afbi();
				// The marker check runs on the untrimmed message, before whitespace and trailing
				// dots are cut off below.
				bool endsWithMarker = message.EndsWith(ResourceStrings.agpx());
				if (endsWithMarker)
				{
					suffix = string.Empty;
				}
				message = message.Trim().TrimEnd(new char[]
				{
					'.'
				}) + suffix + ResourceStrings.ajrl();
				// Console.Write adds no newline, so the cursor stays on the same line for the next
				// output.
				Console.Write(message);
				Console.ResetColor();
			}
		}

		public static void WriteSuccess(string message)
		{
			lock (SyncRoot)
			{
				Console.ForegroundColor = ConsoleColor.Green;
				Console.WriteLine(message);
				Console.ResetColor();
			}
		}
	}
}
