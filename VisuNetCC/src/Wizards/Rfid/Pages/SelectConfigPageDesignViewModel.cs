/*
 * Supplies fixed sample data for the configuration selection page. It fills Configs with eight
 * identical sample items, and SelectedConfig starts as an empty item rather than null. Both
 * writable properties go through SetProperty from the base class.
 */
using System.Collections.ObjectModel;
using VisuNetCC.Wizards.Rfid.Models;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public class SelectConfigPageDesignViewModel : PageViewModelBase
    {
        private RfidConfigListItem selectedConfig = new RfidConfigListItem();
        private string fullHelpText;

        public RfidConfigListItem SelectedConfig
        {
            get => selectedConfig;
            set => SetProperty(ref selectedConfig, value);
        }
        
        public string FullHelpText
        {
            get => fullHelpText;
            set => SetProperty(ref fullHelpText, value);
        }

        public ObservableCollection<RfidConfigListItem> Configs { get; set; } = new ObservableCollection<RfidConfigListItem>();

        public SelectConfigPageDesignViewModel()
        {
            // Every item has the same file name, path and texts, so the eight entries cannot be
            // told apart by content.
            for (int i = 0; i < 8; i++)
            {
                Configs.Add(new RfidConfigListItem() { FileName = "wasd.bix", FilePath = "C:\\\\Temp\\\\wasd.bix", FriendlyName = "Wasd Config", ConnectionType = "This is the connection type help text.", ConnectionTypeEnum = RfidConnectionTypeEnum.SmartCard, HelpText = "This is the APP Help Text", ShortDescription = "This is the short description" });
            }
        }
    }
}
