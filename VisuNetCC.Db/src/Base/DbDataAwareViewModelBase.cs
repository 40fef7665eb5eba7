namespace VisuNetCC.Db.Base;

using DevExpress.Mvvm;

/// <summary>
///     A view model that shows data of the database: it reads the data and listens for the messages that tell of changes.
/// </summary>
public abstract class DbDataAwareViewModelBase : ViewModelBase
{
    public abstract void RefreshData();

    public abstract void RegisterMessages();

    public abstract void UnregisterMessages();
}
