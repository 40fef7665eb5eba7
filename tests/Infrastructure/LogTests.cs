/*
 * Checks that the static Log facade filters messages by the level it is configured with. The test
 * points Log at a fresh LogService writing into a random temp folder and sets the level to Warn;
 * an Info line must then be dropped while the Warn and Error lines reach VisuNetCC.log. The
 * finally block puts the previous service back and deletes the folder, so later tests keep their
 * own logger.
 */
using System;
using System.IO;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Infrastructure
{
    public class LogTests
    {
        [Fact]
        public void MessagesBelowTheSetLevelAreNotWritten()
        {
            var previous = Log.Service;
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Log.Service = new LogService { LogFolder = folder };
                Log.SetConfigurationXml(LogLevel.Warn);
                // Each message carries a new Guid, so a Contains check can't match text from
                // another run or from a neighbouring line.
                string below = "below " + Guid.NewGuid();
                string at = "at " + Guid.NewGuid();
                string above = "above " + Guid.NewGuid();

                Log.Info(this, below);
                Log.Warn(this, at);
                Log.Error(this, above, new InvalidOperationException("cause"));

                string text = File.ReadAllText(Path.Combine(folder, "VisuNetCC.log"));
                Assert.DoesNotContain(below, text);
                Assert.Contains(at, text);
                Assert.Contains(above, text);
                Assert.Equal(LogLevel.Warn, Log.GetCurrentLogLevel());
            }
            finally
            {
                Log.Service = previous;
                Directory.Delete(folder, true);
            }
        }
    }
}
