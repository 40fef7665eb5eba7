namespace VisuNetCC.Views.RMDevices.DataTypes
{
    /// <summary>
    /// Named by a using static only; no member is used.
    /// </summary>
    public enum ProfileType
    {
    }
}
