/*
 * A titled step of an action with a settable status and a callback that receives message text.
 */
using System;

using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Interfaces
{
    public interface IActionStep
    {
        string Title { get; }

        ActionStepStatus Status { get; set; }

        Action<string> MessageCallback { get; set; }
    }
}
