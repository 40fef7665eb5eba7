/*
 * States of one action step; Waiting is 0, so it is the default value.
 */
namespace VisuNetCC.Wizards.General.Models
{
    public enum ActionStepStatus
    {
        Waiting = 0,
        Running,
        Failed,
        Succeeded,
    }
}
