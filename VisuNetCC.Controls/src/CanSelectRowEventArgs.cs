using System;

namespace VisuNetCC.Controls;

/// <summary>
/// Asks whether a row may be selected; a handler that sets CanSelect to false keeps it unselected.
/// </summary>
public class CanSelectRowEventArgs : EventArgs
{
    public int RowHandle { get; set; }

    public object Row { get; set; }

    public bool CanSelect { get; set; } = true;
}
