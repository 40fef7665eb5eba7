/*
 * Holds the title, subtitle and description texts shown by a generic information dialog, all set
 * once through the constructor.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Dialogs;

public class GenericInfoViewModel : ViewModelBase
{
    public GenericInfoViewModel(string title, string subtitle, string description)
    {
        Title = title;
        SubTitle = subtitle;
        Description = description;
    }

    public virtual string Title { get; set; }

    public virtual string SubTitle { get; set; }

    public virtual string Description { get; set; }
}
