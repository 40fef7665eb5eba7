/*
 * States of an action task; Queued is 0, so it is the default value.
 */
using System.ComponentModel;

namespace VisuNetCC.Wizards.General.Models
{
    /// <summary>
    /// Conversion through TypeDescriptor, such as to display text, goes through this converter.
    /// </summary>
    [TypeConverter(typeof(ActionTaskStatusLocalizerTypeConverter))]
    public enum ActionTaskStatus
    {
        Queued = 0,
        Initializing,
        WaitingForMaintenanceMode,
        Running,
        Failed,
        Canceled,
        Succeeded
    }
}
