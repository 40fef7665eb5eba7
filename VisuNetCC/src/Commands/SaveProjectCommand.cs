/*
 * Saves the current project through dbProjectService and reports any failure to the user instead
 * of passing it on.
 */
using System;
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class SaveProjectCommand
    {
        private readonly IDbProjectService dbProjectService;
        private readonly IMessageBoxService messageBoxService;

        public SaveProjectCommand(IDbProjectService dbProjectService, IMessageBoxService messageBoxService)
        {
            this.dbProjectService = dbProjectService;
            this.messageBoxService = messageBoxService;
        }

        public void Execute()
        {
            try
            {
                dbProjectService.SaveProject();
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown in an error box whose text is the resource
                // message followed by ex.Message; nothing is rethrown.
                Log.Error(this, "Could not save project.", ex);
                messageBoxService.Show(Strings.SaveProjectCommand_Execute_Message + ex.Message,
                    Strings.SaveProjectCommand_Execute_ErrorTitle,
                    MessageButton.OK, MessageIcon.Error);
            }
        }
    }
}
