/*
 * Backs the wizard page where a configuration file is chosen, either from the default files the
 * RFID service reports or as a custom .bix file picked on disk. OnLoaded resolves services,
 * rebuilds the list and restores the parent wizard's earlier choice. Leaving the page by Next or
 * Back writes the current choice to the parent as a FileInfo, or null, and asks the parent to
 * rebuild its action model. Forward navigation is allowed while a list item is selected or the
 * custom path points to an existing file.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using WelvoNia.Rfid.Dallatix.ConfigFiles;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Rfid.Models;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public class SelectConfigPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        private IDispatcher dispatcherService;
        private IRfidService rfidService;
        private IDialogService dialogService;
        private string fullHelpText;

        public ObservableCollection<RfidConfigListItem> Configs { get; set; } = new ObservableCollection<RfidConfigListItem>();
        private string customConfigPath;
        /// <summary>
        /// Cached result of File.Exists for CustomConfigPath. Only UpdateCustomFileExists refreshes
        /// it, and that method also announces a change of CanGoForward.
        /// </summary>
        private bool customFileExists;
        private bool isCustomSelected;
        private RfidConfigListItem selectedConfig = new RfidConfigListItem();

        public SelectConfigPageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            // Services are resolved before RefreshData because it reads from rfidService.
            // PreSelectConfig must follow RefreshData because it matches against the rebuilt
            // Configs.
            Parent.RefreshActionModel();
            dispatcherService = IoC.Instance.Get<IDispatcher>();
            rfidService = IoC.Instance.Get<IRfidService>();
            dialogService = IoC.Instance.Get<IDialogService>();
            RefreshData();
            PreSelectConfig();
        }

        public string FullHelpText
        {
            get { return fullHelpText; }
            set => SetProperty(ref fullHelpText, value, nameof(FullHelpText));
        }
        public string CustomConfigPath { get => customConfigPath; set => SetProperty(ref customConfigPath, value, nameof(CustomConfigPath)); }
        public bool IsCustomSelected { get => isCustomSelected; set => SetProperty(ref isCustomSelected, value, nameof(IsCustomSelected)); }
        /// <summary>
        /// Matches the parent's SelectedConfig by bare file name (FileInfo.Name against each item's
        /// FileName), so the folder is ignored. On a match that item is selected and the method
        /// returns at once. With no match, the full path goes into CustomConfigPath, the custom
        /// option is flagged and the file's existence is checked. A null SelectedConfig leaves the
        /// default from RefreshData untouched.
        /// </summary>
        private void PreSelectConfig()
        {
            var wizardViewModel = (RfidConfigurationWizardViewModel)Parent;
            var currentConfig = wizardViewModel.SelectedConfig;
            if (currentConfig == null)
            {
                return;
            }
            foreach (var config in Configs)
            {
                if (string.Equals(config.FileName, currentConfig.Name))
                {
                    config.IsSelected = true;
                    return;
                }
                config.IsSelected = false;
            }
            if (!Configs.Any(x => x.IsSelected))
            {
                CustomConfigPath = currentConfig.FullName;
                IsCustomSelected = true;
            }
            UpdateCustomFileExists();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            SaveSelectionToParent();
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            SaveSelectionToParent();
        }

        /// <summary>
        /// Uses the first selected list item's FilePath. Otherwise it uses the custom path, if the
        /// custom option is flagged and the path is non-empty. Otherwise it uses null. Example:
        /// nothing selected, IsCustomSelected true and CustomConfigPath empty give null as the
        /// parent's SelectedConfig.
        /// </summary>
        private void SaveSelectionToParent()
        {
            FileInfo currentConfig = null;
            if (Configs.Any(x => x.IsSelected))
            {
                currentConfig = new FileInfo(Configs.FirstOrDefault(x=>x.IsSelected)?.FilePath ?? string.Empty);
            }
            else if (IsCustomSelected && !string.IsNullOrEmpty(CustomConfigPath))
            {
                currentConfig = new FileInfo(CustomConfigPath);
            }

            var wizardViewModel = (RfidConfigurationWizardViewModel)Parent;
            wizardViewModel.SelectedConfig = currentConfig;
            Parent.RefreshActionModel();
        }

        private void RefreshData()
        {
            // Clearing first keeps repeated loads from duplicating entries.
            Configs.Clear();
            var rfidConfigFiles = rfidService.GetDefaultRfidConfigFiles();
            foreach (string path in rfidConfigFiles)
            {
                if (string.IsNullOrEmpty(path))
                {
                    Log.Debug(this, $"Skipping config {path}.");
                    continue;
                }
                var filename = Path.GetFileName(path);
                var item = new RfidConfigListItem()
                {
                    FileName = filename,
                    FilePath = path,
                    FriendlyName = GetFriendlyNameFromConfigName(filename),
                    ConnectionType = GetHelpTextConnectionTypeFromConfig(filename),
                    HelpText = GetHelpTextAppFromConfig(filename),
                    ShortDescription = GetShortDescriptionFromFromConfig(filename),
                    ConnectionTypeEnum = GetConnectionTypeEnumFromConfig(filename),
                };
                
                // The first non-empty path becomes the default selection, because Configs is still
                // empty when that item is built. For the paths "", "a.bix", "b.bix", the empty one
                // is skipped and a.bix is selected.
                if (!Configs.Any())
                {
                    item.IsSelected = true;
                }

                Configs.Add(item);
            }
        }

        [Command]
        public virtual void ShowInfoCommand(RfidConfigListItem rfidConfigListItem)
        {
            var title = rfidConfigListItem.FriendlyName;
            var description = string.Empty;
            // The text shown, and stored in FullHelpText, puts the item's connection type and app
            // help text each under its own label.
            var content = $"Connection Type: {Environment.NewLine}{rfidConfigListItem.ConnectionType}{Environment.NewLine}{Environment.NewLine}App Description: {Environment.NewLine}{rfidConfigListItem.HelpText}";
            FullHelpText = content;
            ShowInfoDialog(title, description, content);
        }

        /// <summary>
        /// Looked up again on every access from the services attached to this view model.
        /// </summary>
        private IOpenFileDialogService FileDialogService => this.GetService<IOpenFileDialogService>();

        [Command()]
        public void OpenFileDialog()
        {
            FileDialogService.Filter = "Dallatix Configuration Files (*.bix)|*.bix";
            // On confirmation every list item is deselected, so the picked file becomes the only
            // choice. The existence check runs even when the dialog is cancelled, re-evaluating
            // the current custom path.
            if (FileDialogService.ShowDialog())
            {
                foreach (var config in Configs)
                {
                    config.IsSelected = false;
                }
                var fileFullName = FileDialogService.File.GetFullName();
                CustomConfigPath = fileFullName;
                IsCustomSelected = true;
            }
            UpdateCustomFileExists();
        }

        private void UpdateCustomFileExists()
        {
            customFileExists = File.Exists(CustomConfigPath);
            RaisePropertyChanged(nameof(CanGoForward));
        }

        private void ShowInfoDialog(string title, string description, string content)
        {
            // ShowInfoCommand passes an empty description, so the text starts with two line breaks
            // before the content.
            var text = $"{description}{Environment.NewLine}{Environment.NewLine}{content}";
            var okCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };
            var viewModel = new GenericInfoViewModel("Info", $"All infos about '{title}'", text);
            dialogService.ShowDialog(new[] { okCommand }, title, "GenericInfoDialog", viewModel);
        }

        private string GetHelpTextAppFromConfig(string configName)
        {
            return RfidResourceManager.GetHelpTextAppFromConfig(configName);
        }

        private string GetHelpTextConnectionTypeFromConfig(string configName)
        {
            return RfidResourceManager.GetConnectionTypeHelpText(configName);
        }

        private string GetFriendlyNameFromConfigName(string configName)
        {
            return RfidResourceManager.GetFriendlyName(configName);
        }

        private string GetShortDescriptionFromFromConfig(string configName)
        {
            return RfidResourceManager.GetShortDescriptionFromFromConfig(configName);
        }

        private RfidConnectionTypeEnum GetConnectionTypeEnumFromConfig(string fileName)
        {
            var connectionTypeHelpText = GetHelpTextConnectionTypeFromConfig(fileName);
            // The checks run in this order and use case-sensitive substring matching. Text
            // mentioning both "Keyboard" and "COM Port" yields HidKeyboard, and text with none of
            // the three yields NotDetected.
            if (connectionTypeHelpText.Contains("Keyboard")) return RfidConnectionTypeEnum.HidKeyboard;
            if (connectionTypeHelpText.Contains("COM Port")) return RfidConnectionTypeEnum.VirtualComPort;
            if (connectionTypeHelpText.Contains("Smartcard")) return RfidConnectionTypeEnum.SmartCard;
            return RfidConnectionTypeEnum.NotDetected;
        }

        public bool CanGoForward => Configs.Any(x => x.IsSelected) || customFileExists;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
