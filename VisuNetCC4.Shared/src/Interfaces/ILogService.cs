using System;

namespace VisuNetCC4.Shared.Interfaces
{
    /// <summary>
    /// Writes the program's log lines into <see cref="LogFolder"/>. Levels count from 0 (Debug)
    /// through 1 (Info), 2 (Warn) and 3 (Error) to 4 (Fatal); a line below <see cref="Level"/> is
    /// dropped.
    /// </summary>
    public interface ILogService
    {
        string LogFolder { get; set; }

        int Level { get; set; }

        void Debug(object sender, string message, Exception exception = null);

        void Info(object sender, string message, Exception exception = null);

        void Warn(object sender, string message, Exception exception = null);

        void Error(object sender, string message, Exception exception = null);

        void Fatal(object sender, string message, Exception exception = null);
    }
}
