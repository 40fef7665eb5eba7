/*
 * Handles the help view's hyperlinks. A normal link is started as a process from its absolute URI.
 * The mail link builds a prefilled support request that includes the application version when one
 * is available.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace VisuNetCC.Views.Main
{
    /// <summary>
    /// Interaction logic for MainHelpView.xaml
    /// </summary>
    public partial class MainHelpView : UserControl
    {
        public MainHelpView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }

        private void MailLink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var versionShort = "";
            // When the DataContext is not a MainWindowViewModel, versionShort stays empty, so the
            // body reads "Control Center  installation" with a double space.
            if (DataContext is MainWindowViewModel mainWindowViewModel)
            {
                versionShort = mainWindowViewModel.Version;
            }

            // Subject and body are a fixed template whose lines are separated by carriage returns,
            // with placeholders in angle brackets for the user to fill in. Passing the text
            // through Uri and taking AbsoluteUri hands the mail handler the escaped form rather
            // than raw spaces and line breaks.
            Process.Start(new Uri($"mailto:support@vendor.example?subject=VisuNet Control Center 6 Help&body=" +
                                  $"Dear Dordevel+Quadalio Support Team ,\r" +
                                  $"\r" +
                                  $"I need help with my VisuNet Control Center {versionShort} installation.\r" +
                                  $"\r" +
                                  $"Issue Description: <enter description>\r" +
                                  $"\r" +
                                  $"Used RM Shell Devices \r" +
                                  $"RM Shell Version: <enter RM Shell Version>\r" +
                                  $"RM Shell Image Version: <enter RM Shell Image Version>\r" +
                                  $"Device Serial Number: <enter Device Serial Number>\r" +
                                  $"\r" +
                                  $"Network Configuration\r" +
                                  $"<enter your network configuration>\r" +
                                  $"\r" +
                                  $"Attach all available " +
                                  $"Log Files (Device Log, RM Shell Log, VisuNet CC Log).\r" +
                                  $"\r" +
                                  $"Best regards,\r" +
                                  $"<enter your name>").AbsoluteUri);
        }
    }
}
