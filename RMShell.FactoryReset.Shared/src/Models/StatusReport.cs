using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace RMShell.FactoryReset.Shared.Models
{
    /// <summary>
    /// One progress report of a running auto run script; StatusReportConverter reads and writes
    /// its string form.
    /// </summary>
    public class StatusReport
    {
        public AutoRunTypeV2 AutoRunType { get; set; }

        public int Percent { get; set; }

        public StatusReportStep Step { get; set; } = StatusReportStep.Unknown;

        public int CurrentStep { get; set; }

        public int TotalSteps { get; set; }

        public string Message { get; set; } = string.Empty;
    }
}
