namespace VisuNetCC.Views.RMDevices.DataTypes
{
    /// <summary>
    /// The seven kinds of profile, one per ProfileItem class.
    /// </summary>
    public enum ProfileType
    {
        Chrome,
        IE,
        CloneDisplay,
        Drdc,
        RaritanKvm,
        Rdp,
        Vnc
    }
}
