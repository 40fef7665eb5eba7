/*
 * Shows license texts in eleven document viewers, each read as RTF from the Resources folder under
 * the execution folder, and opens clicked hyperlinks through Process.Start. Each load posts two
 * dispatcher callbacks. A Render-priority callback shows a loading placeholder. A
 * SystemIdle-priority callback reads the file after that, so the view appears before any RTF is
 * parsed. Because Render outranks SystemIdle, the placeholder document is already in place when
 * the file is loaded into it. A read or parse failure shows an error message in that viewer
 * instead of escaping the constructor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Views.Main
{
    /// <summary>
    /// Interaction logic for MainAboutView.xaml
    /// </summary>
    public partial class MainAboutView : UserControl
    {
        public MainAboutView()
        {
            InitializeComponent();
            // Every call only queues work, so the constructor returns before any license file is
            // opened.
            LoadLicense(pfEula, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "PF_EULA_TDOCT-5314__eng.rtf"));
            LoadLicense(controlzExLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_ControlzEx.rtf"));
            LoadLicense(diskutilLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_Discutil.rtf"));
            LoadLicense(entityFrameworkCoreLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_EntityFrameworkCore.rtf"));
            LoadLicense(log4NetLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_Log4Net.rtf"));
            LoadLicense(mahAppsMetroLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_MahAppsMetro.rtf"));
            LoadLicense(ninjectLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_Ninject.rtf"));
            LoadLicense(sQLitePCLRawLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_SQLitePCLRaw.rtf"));
            LoadLicense(wixSharpLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_WixSharp.rtf"));
            LoadLicense(wpfBindingErrorsLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_WpfBindingErrors.rtf"));
            LoadLicense(smartCodeViewerXLic, Path.Combine(HelperFunctions.GetExecutionFolder(), "Resources", "License_SmartCode.rtf"));
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }

        private void LoadLicense(FlowDocumentScrollViewer viewer, string file)
        {
            // A viewer that already holds a document keeps it, and its file is never read.
            if (viewer.Document != null)
            {
                return;
            }

            Log.Debug(this, $"Loading License file: {file}");
            var flowDocument = new FlowDocument();
            // This callback runs first and replaces the captured flowDocument variable, so the
            // later callback loads into this placeholder document rather than the empty one
            // created above.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    flowDocument = new FlowDocument(new Paragraph(new Run(Strings.AboutLicenseView_LoadingLicense)));
                    viewer.Document = flowDocument;
                }),
                DispatcherPriority.Render);

            // SystemIdle runs this only when the dispatcher has nothing more urgent, so the file
            // is read once the view is idle.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        // The range spans the placeholder's whole content, so Load swaps the
                        // loading text for the parsed RTF in the same document.
                        var range = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                        // The file is opened read-only, and FileShare.Read still lets other
                        // readers open it.
                        using (var fileStream = File.Open(
                                   file,
                                   FileMode.Open,
                                   FileAccess.Read,
                                   FileShare.Read))
                        {
                            range.Load(fileStream, DataFormats.Rtf);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any open or parse exception gives a new one-paragraph document: the
                        // failure text, a space, then the exception's full ToString output.
                        flowDocument = new FlowDocument(
                            new Paragraph(
                                new Run(
                                    Strings.AboutLicenseView_FailedLoadingLicense
                                    + " "
                                    + e)));
                    }

                    viewer.Document = flowDocument;
                }),
                DispatcherPriority.SystemIdle);
        }
    }
}
