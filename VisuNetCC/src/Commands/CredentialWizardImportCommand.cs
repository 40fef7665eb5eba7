/*
 * Imports credential items of a chosen CredentialItem type from a CSV file in two steps. First, a
 * modal dialog built on a fresh CredentialWizardImportViewModel<T> must be confirmed with OK. Then
 * an open-file dialog picks the file, and its path goes to the credential file service for
 * parsing. Every outcome other than a successful import returns null, including Cancel, an
 * unexpected dialog result, no file chosen and any exception, so callers must treat null as
 * nothing imported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class CredentialWizardImportCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly ICredentialFileService credentialFileService;

        /// <summary>
        /// Services come from the IoC container rather than from parameters, so the container must
        /// be set up before this command is constructed.
        /// </summary>
        public CredentialWizardImportCommand()
        {
            dialogService = IoC.Instance.Get<IDialogService>();
            messageBoxService = IoC.Instance.Get<IMessageBoxService>();
            credentialFileService = IoC.Instance.Get<ICredentialFileService>();
        }

        public List<T> Execute<T>(IOpenFileDialogService openFileDialogService) where T : CredentialItem
        {
            CredentialWizardImportViewModel<T> vm = GetViewModel<T>();
            UICommand okUiCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK,
            };
            UICommand cancelUiCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel,
            };
            UICommand dialogResult = dialogService.ShowDialog(
                dialogCommands: new[] { okUiCommand, cancelUiCommand },
                title: "Import Credentials",
                viewName: nameof(CredentialWizardImportDialog),
                parameter: vm);

            // A null result, or a Tag that is not a MessageBoxResult, takes the else branch and
            // also ends the import.
            if (dialogResult?.Tag is MessageBoxResult messageBoxResult)
            {
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, "Dialog Canceled!");
                    return null;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return null;
            }

            try
            {
                string filePath = null;
                // Only .csv files are offered; FilterIndex is 1-based, so 1 selects that single
                // filter.
                openFileDialogService.Filter = "CSV File (.csv)|*.csv";
                openFileDialogService.FilterIndex = 1;
                openFileDialogService.Title = "Import Credentials";
                if (openFileDialogService.ShowDialog())
                {
                    FileInfo file = new FileInfo(openFileDialogService.File.GetFullName());
                    // A path that does not exist on disk is rejected here instead of reaching the
                    // import service.
                    if (!file.Exists || string.IsNullOrEmpty(file?.FullName))
                    {
                        Log.Debug(this, "No Credential File selected. Exit import credentials.");
                        return null;
                    }

                    filePath = file.FullName;
                }
                else
                {
                    Log.Debug(this, "No Credentials File selected. Cancel import credentials.");
                    return null;
                }

                if (string.IsNullOrEmpty(filePath))
                {
                    Log.Debug(this, "Could not get the file path of the credential file.");
                    return null;
                }

                // Errors thrown by the service are caught below, logged and shown to the user as a
                // format problem.
                return credentialFileService.ImportItemList<T>(filePath);
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not import credentials.", e);
                messageBoxService.Show("Error on importing the credentials. Please check the format and see log for more information.", "Error on Import", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return null;
        }

        /// <summary>
        /// Creates a new view model each time Execute runs; it is passed to the dialog as its
        /// parameter.
        /// </summary>
        protected CredentialWizardImportViewModel<T> GetViewModel<T>() where T : CredentialItem
        {
            return new CredentialWizardImportViewModel<T>();
        }
    }
}
