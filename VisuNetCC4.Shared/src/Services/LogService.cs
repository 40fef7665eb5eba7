/*
 * Each call's fixed level number is compared with Level. A kept call becomes one line with the
 * local time, the level name, the source and the message, plus the exception text if there is one.
 * The line is appended under a per-instance lock so lines from several threads don't interleave.
 * The folder is created on every write, so LogFolder can change at any time.
 */
using System;
using System.IO;
using VisuNetCC4.Shared.Interfaces;

namespace VisuNetCC4.Shared.Services
{
    /// <summary>
    /// Appends log lines to VisuNetCC.log in the log folder, by default the program's folder under
    /// the roaming application data, where the settings dialog opens it.
    /// </summary>
    public class LogService : ILogService
    {
        /// <summary>
        /// Indexed by the level number from 0 to 4 that Write receives.
        /// </summary>
        private static readonly string[] LevelNames = { "DEBUG", "INFO", "WARN", "ERROR", "FATAL" };

        private readonly object fileLock = new object();

        public string LogFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC");

        /// <summary>
        /// Defaults to 1, so Debug lines are dropped until Level is lowered.
        /// </summary>
        public int Level { get; set; } = 1;

        public void Debug(object sender, string message, Exception exception = null) => Write(0, sender, message, exception);

        public void Info(object sender, string message, Exception exception = null) => Write(1, sender, message, exception);

        public void Warn(object sender, string message, Exception exception = null) => Write(2, sender, message, exception);

        public void Error(object sender, string message, Exception exception = null) => Write(3, sender, message, exception);

        public void Fatal(object sender, string message, Exception exception = null) => Write(4, sender, message, exception);

        private void Write(int level, object sender, string message, Exception exception)
        {
            if (level < Level)
            {
                return;
            }

            // A string sender is used as it is, a Type by its full name, and any other object by
            // its type's full name; a null sender gives an empty source.
            string source = sender as string ?? (sender as Type ?? sender?.GetType())?.FullName;
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {LevelNames[level]} [{source}] {message}"
                          + (exception != null ? Environment.NewLine + exception : string.Empty)
                          + Environment.NewLine;

            lock (fileLock)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(Path.Combine(LogFolder, "VisuNetCC.log"), line);
            }
        }
    }
}
