/*
 * Appends timestamped lines to ipbox.log in the settings folder; the lock keeps concurrent Log
 * calls in this process from interleaving their writes.
 */
using System;
using System.IO;
using Telsavex.Core.Security;

namespace Telsavex.Core.Utils
{
    public class LogManager
    {
        public static LogManager Instance { get; } = new LogManager();

        private readonly string _logFile = Path.Combine(SecureSettings.Folder, "ipbox.log");
        private readonly object _sync = new object();

        public void Log(string message)
        {
            lock (_sync)
                File.AppendAllText(_logFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
        }
    }
}
