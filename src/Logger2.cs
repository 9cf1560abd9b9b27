/*
 * Appends timestamped lines to one fixed text file, holding a static lock around every write and
 * around the enable flag so that concurrent callers never interleave entries. WriteEntry and
 * WriteException refresh the file info, create the file when it is absent and otherwise append,
 * and end each entry with a blank line. EnableLogging and DisableLogging set the flag that both
 * writers check; while it is false, calls return without touching the file. Each entry opens and
 * closes its own writer, so no stream stays open between calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

internal sealed class Logger2 {
    /// <summary>
    /// Shared lock object; WriteEntry, WriteException, EnableLogging and DisableLogging all enter
    /// it.
    /// </summary>
    private static object syncRoot = new object();

    /// <summary>
    /// A path that starts with a backslash is rooted, so the file is placed at the root and not in
    /// the working directory; the same FileInfo object is reused for every call.
    /// </summary>
    private static FileInfo logFile = new FileInfo("\\lanmenia_log.txt");

    /// <summary>
    /// Starts true, so logging is on until DisableLogging runs.
    /// </summary>
    private static bool enabled = true;

    public Logger2() {
    }

    public static void WriteEntry(string message) {
        object obj;
        // Monitor.Enter with try/finally works like a lock block: the finally releases the lock
        // even when file I/O throws, and that exception still reaches the caller.
        Monitor.Enter(obj = syncRoot);
        try {
            if (enabled) {
                // FileInfo caches Exists from its last query; Refresh reads it again, so a file
                // created or deleted since the previous call is seen.
                logFile.Refresh();
                if (!logFile.Exists) {
                    using (StreamWriter streamWriter = logFile.CreateText()) {
                        // The fields are day, month and year, then hour, minute and second, all
                        // unpadded, so a minute of 7 prints as 7 and not 07; the message follows
                        // after a space.
                        streamWriter.WriteLine("{0}:{1}:{2} {3}:{4}:{5} {6}", new object[] {
                            DateTime.Now.Day,
                            DateTime.Now.Month,
                            DateTime.Now.Year,
                            DateTime.Now.Hour,
                            DateTime.Now.Minute,
                            DateTime.Now.Second,
                            message
                        });
                        streamWriter.WriteLine();
                        streamWriter.Close();
                    }
                } else {
                    using (StreamWriter streamWriter2 = logFile.AppendText()) {
                        streamWriter2.WriteLine("{0}:{1}:{2} {3}:{4}:{5} {6}", new object[] {
                            DateTime.Now.Day,
                            DateTime.Now.Month,
                            DateTime.Now.Year,
                            DateTime.Now.Hour,
                            DateTime.Now.Minute,
                            DateTime.Now.Second,
                            message
                        });
                        streamWriter2.WriteLine();
                        streamWriter2.Close();
                    }
                }
            }
        } finally {
            Monitor.Exit(obj);
        }
    }

    public static void WriteException(string message, Exception exception) {
        object obj;
        Monitor.Enter(obj = syncRoot);
        try {
            if (enabled) {
                logFile.Refresh();
                // When the file is new, only the timestamped message is written; the exception
                // header, type and message lines are written only on the append branch.
                if (!logFile.Exists) {
                    using (StreamWriter streamWriter = logFile.CreateText()) {
                        streamWriter.WriteLine("{0}:{1}:{2} {3}:{4}:{5} {6}", new object[] {
                            DateTime.Now.Day,
                            DateTime.Now.Month,
                            DateTime.Now.Year,
                            DateTime.Now.Hour,
                            DateTime.Now.Minute,
                            DateTime.Now.Second,
                            message
                        });
                        streamWriter.WriteLine();
                        streamWriter.Close();
                    }
                } else {
                    using (StreamWriter streamWriter2 = logFile.AppendText()) {
                        // On append, the entry is framed by two Exception: lines around the
                        // timestamp, the exception type name and its message; no stack trace is
                        // written.
                        streamWriter2.WriteLine("Exception:");
                        streamWriter2.WriteLine("{0}:{1}:{2} {3}:{4}:{5} {6}", new object[] {
                            DateTime.Now.Day,
                            DateTime.Now.Month,
                            DateTime.Now.Year,
                            DateTime.Now.Hour,
                            DateTime.Now.Minute,
                            DateTime.Now.Second,
                            message
                        });
                        streamWriter2.WriteLine("Exception.Type:{0}", exception.GetType().Name);
                        streamWriter2.WriteLine("Exception.Message:{0}", exception.Message);
                        streamWriter2.WriteLine("Exception:");
                        streamWriter2.WriteLine();
                        streamWriter2.Close();
                    }
                }
            }
        } finally {
            Monitor.Exit(obj);
        }
    }

    /// <summary>
    /// Method-entry traces; builds without TRACE drop the calls.
    /// </summary>
    [Conditional("TRACE")]
    public static void WriteTrace(string message) {
        WriteEntry(message);
    }

    /// <summary>
    /// Both toggles take the same lock as the writers, so a write already in progress finishes
    /// before the flag changes.
    /// </summary>
    public static void EnableLogging() {
        object obj;
        Monitor.Enter(obj = syncRoot);
        try {
            enabled = true;
        } finally {
            Monitor.Exit(obj);
        }
    }

    public static void DisableLogging() {
        object obj;
        Monitor.Enter(obj = syncRoot);
        try {
            enabled = false;
        } finally {
            Monitor.Exit(obj);
        }
    }
}
