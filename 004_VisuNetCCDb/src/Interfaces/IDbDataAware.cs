namespace VisuNetCC.Db.Interfaces;

using System;

/// <summary>
///     A view model that edits data of the database and saves it on demand.
/// </summary>
public interface IDbDataAware
{
    bool IsError { get; set; }

    void SaveData();

    void OnLoaded();

    void OnUnloaded();

    void OnInternalNext(object sender, EventArgs eventArgs);

    void OnInternalBack(object sender, EventArgs eventArgs);
}
