/*
 * Decides, when the user leaves the target-device page, which optional convert pages the wizard
 * should show. It asks ServiceVersionConverter about each working-copy device: a convert summary
 * page is added if any device needs conversion, and an add-license page is added if a converting
 * device goes from shell 4 to 5 or from shell 5 to 6. Each page type is removed before it is added
 * again, so a page is not added a second time when the user goes back and moves forward again.
 */
namespace VisuNetCC.Wizards.Convert
{
    using System.Collections.Generic;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Models;
    using VisuNetCC.Models.ServiceVersioning;
    using VisuNetCC.Wizards.Convert.Pages;
    using VisuNetCC.Wizards.General.Pages;

    /// <summary>The <see cref="WizardViewModel" /> for converting devices between shell versions.</summary>
    /// <seealso cref="WizardViewModel" />
    public abstract class ConvertWizardViewModelBase : WizardViewModel
    {
        /// <inheritdoc />
        public ConvertWizardViewModelBase(List<int> selectedDeviceIds)
            : base(selectedDeviceIds)
        {
        }

        /// <inheritdoc />
        internal override void BeforeOnNext()
        {
            // Only the step away from the target-device page rebuilds pages; moving forward from
            // any other page leaves the list as it is.
            if (this.WizardPageList[this.CurrentPageIndex].PageType == typeof(SelectTargetDevicePageView))
            {
                var versionConverter = IoC.Instance.Get<ServiceVersionConverter>();
                var requireConversion = false;
                // The loop stops at the first device that needs conversion; one such device is
                // enough to show the summary page.
                foreach (var device in this.WorkingCopyDevices)
                {
                    if (versionConverter.CheckRequireConversion(device))
                    {
                        requireConversion = true;
                        break;
                    }
                }

                if (requireConversion)
                {
                    this.RemovePages(typeof(ConvertSummaryPageView));
                    // The summary page is inserted with the target-device page as the reference,
                    // so it follows the device selection.
                    this.AddConvertSummaryPages(1);
                }
                else
                {
                    this.RemovePages(typeof(ConvertSummaryPageView));
                }

                // The license question is only asked when some device needs conversion at all.
                if (requireConversion)
                {
                    var sl4ToSl5 = false;
                    var sl5ToSl6 = false;
                    // The loop breaks on the first device that matches either check, so at most
                    // one flag is set. For example, with devices A (5 to 6) and B (4 to 5), only
                    // sl5ToSl6 becomes true; both flags lead to the same branch below.
                    foreach (var device in this.WorkingCopyDevices)
                    {
                        if (versionConverter.CheckIsShell4ToShell5(device))
                        {
                            sl4ToSl5 = true;
                            break;
                        }

                        if (versionConverter.CheckIsShell5ToShell6(device))
                        {
                            sl5ToSl6 = true;
                            break;
                        }
                    }

                    if (sl4ToSl5 || sl5ToSl6)
                    {
                        this.RemovePages(typeof(ConvertAddLicensePageView));
                        this.AddConvertAddLicensePages(1);
                    }
                    else
                    {
                        this.RemovePages(typeof(ConvertAddLicensePageView));
                    }
                }
            }
        }

        /// <summary>Adds the convert summary pages.</summary>
        /// <param name="pagesCount">The number of pages to add.</param>
        public void AddConvertSummaryPages(int pagesCount) => this.AddPages(pagesCount, typeof(ConvertSummaryPageView), 1, typeof(SelectTargetDevicePageView));

        /// <summary>Adds the convert add-license pages.</summary>
        /// <param name="pagesCount">The number of pages to add.</param>
        public void AddConvertAddLicensePages(int pagesCount) => this.AddPages(pagesCount, typeof(ConvertAddLicensePageView), 1, typeof(SelectTargetDevicePageView));
    }
}
