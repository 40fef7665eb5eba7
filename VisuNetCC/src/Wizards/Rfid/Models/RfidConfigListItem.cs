/*
 * Holds one selectable configuration file entry for a list, with its file location and display
 * texts.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Wizards.Rfid.Models
{
    public class RfidConfigListItem : BindableBase
    {
        private bool isSelected;
        /// <summary>
        /// Only IsSelected raises change notifications, so bound views track it; the other
        /// properties are meant to be set when the item is built.
        /// </summary>
        public bool IsSelected { get => isSelected; set => SetProperty(ref isSelected, value, nameof(IsSelected)); }
        public RfidConnectionTypeEnum ConnectionTypeEnum { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FriendlyName { get; set; }
        public string ConnectionType { get; set; }
        public string HelpText { get; set; }
        public string ShortDescription { get; set; }
    }
}
