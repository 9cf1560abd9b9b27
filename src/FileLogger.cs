/*
 * Appends timestamped entries to one fixed log file, creating the file on the first write. One
 * overload also adds a block with the exception's type name and message. A single static lock
 * guards the enable flag and each write, so concurrent callers write whole entries one at a time.
 * After Disable, Log calls do nothing until Enable is called.
 */
using System;
using System.IO;
using System.Threading;

internal sealed class FileLogger
{
	/// <summary>
	/// Shared by all four methods, so Disable cannot take effect partway through an entry.
	/// </summary>
	private static object SyncRoot = new object();

	private static FileInfo LogFile = new FileInfo(cj.alt(612336954));

	private static bool IsEnabled = true;

	public static void Log(string message)
	{
		object syncRoot;
		Monitor.Enter(syncRoot = SyncRoot);
		try
		{
			if (!IsEnabled)
			{
				return;
			}
			// FileInfo caches Exists once it is read, so this refresh is needed to see a file
			// created or deleted since the previous call.
			LogFile.Refresh();
			if (!LogFile.Exists)
			{
				using (StreamWriter writer = LogFile.CreateText())
				{
					// The format gets seven arguments as placeholders 0 to 6: day, month, year,
					// hour, minute, second, then the message. A blank line follows each entry.
					writer.WriteLine(string.Format(cj.alt(612358175), DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, message));
					writer.WriteLine();
					writer.Close();
				}
			}
			else
			{
				using (StreamWriter writer2 = LogFile.AppendText())
				{
					writer2.WriteLine(string.Format(cj.alt(612358175), DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, message));
					writer2.WriteLine();
					writer2.Close();
				}
			}
		}
		finally
		{
			Monitor.Exit(syncRoot);
		}
	}

	public static void Log(string message, Exception exception)
	{
		Monitor.Enter(SyncRoot);
		try
		{
			if (!IsEnabled)
			{
				return;
			}
			LogFile.Refresh();
			// When the file is new, only the timestamped line is written; the exception block is
			// written only on the append branch.
			if (!LogFile.Exists)
			{
				using (StreamWriter writer = LogFile.CreateText())
				{
					writer.WriteLine(string.Format(cj.alt(612358175), DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, message));
					writer.WriteLine();
					writer.Close();
				}
			}
			else
			{
				using (StreamWriter writer2 = LogFile.AppendText())
				{
					writer2.WriteLine(cj.alt(612358182));
					writer2.WriteLine(string.Format(cj.alt(612358175), DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, message));
					writer2.WriteLine(cj.alt(612358265), exception.GetType().Name);
					writer2.WriteLine(cj.alt(612358303), exception.Message);
					writer2.WriteLine(cj.alt(612358182));
					writer2.WriteLine();
					writer2.Close();
				}
			}
		}
		finally
		{
			Monitor.Exit(SyncRoot);
		}
	}

	public static void Enable()
	{
		Monitor.Enter(SyncRoot);
		try
		{
			IsEnabled = true;
		}
		finally
		{
			Monitor.Exit(SyncRoot);
		}
	}

	public static void Disable()
	{
		Monitor.Enter(SyncRoot);
		try
		{
			IsEnabled = false;
		}
		finally
		{
			Monitor.Exit(SyncRoot);
		}
	}
}
