/*
 * Backs the theme wizard page where the user picks a wallpaper and a logo image, either from disk
 * or as built-in defaults, and previews them in four screen ratios. Each image has three slots:
 * Selected is what the wizard will use, Displayed is what the preview shows, and lastSelected
 * remembers the last accepted file so that turning the default checkbox off can restore it.
 * OnLoaded pulls earlier choices from the shared ActionThemeModel, the commands edit the slots,
 * and OnUnloaded or OnInternalNext writes Selected back. Moving forward is allowed only while both
 * Selected slots are non-null.
 */
using System;
using System.IO;
using System.Windows.Controls;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.Theme.Models;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Wizards.Theme.Pages
{
    /// <summary>
    /// Interaction logic for SelectWallpaperLogoFilePageView.xaml
    /// </summary>
    public partial class SelectWallpaperLogoFilePageView : UserControl
    {
        public SelectWallpaperLogoFilePageView()
        {
            InitializeComponent();
        }
    }

    public class SelectWallpaperLogoFilePageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        /// <summary>
        /// Resolved through GetService on every access; within one command the same dialog service
        /// supplies the filter, the dialog result and the chosen File.
        /// </summary>
        IOpenFileDialogService fileDialogService => GetService<IOpenFileDialogService>();

        /// <summary>
        /// What the preview binds to; after a cancelled or rejected pick it holds a default image
        /// even though the matching selected slot is null.
        /// </summary>
        private IImageItem displayedWallpaper, displayedLogo;
        /// <summary>
        /// The images handed to the model; null means nothing usable is chosen and keeps
        /// CanGoForward false.
        /// </summary>
        private IImageItem selectedWallpaper, selectedLogo;
        /// <summary>
        /// Last file accepted by a dialog, kept while the default checkbox is on so that unchecking
        /// it brings the file back; cleared whenever a selection is reset.
        /// </summary>
        private IImageItem lastSelectedWallpaper, lastSelectedLogo;

        private bool useDefaultWallpaper, useDefaultLogo;

        private ActionThemeModel model;
        private bool showWallpaperHint, showLogoHint;
        private bool showWallpaperWarning, showLogoWarning;
        private string wallpaperWarningText, logoWarningText;

        public IImageItem DisplayedWallpaper
        {
            get => displayedWallpaper;
            set => SetProperty(ref displayedWallpaper, value, nameof(DisplayedWallpaper));
        }

        public IImageItem DisplayedLogo
        {
            get => displayedLogo;
            set => SetProperty(ref displayedLogo, value, nameof(DisplayedLogo));
        }

        public bool UseDefaultWallpaper
        {
            get => useDefaultWallpaper;
            set => SetProperty(ref useDefaultWallpaper, value, nameof(UseDefaultWallpaper));
        }

        public bool UseDefaultLogo
        {
            get => useDefaultLogo;
            set => SetProperty(ref useDefaultLogo, value, nameof(UseDefaultLogo));
        }

        public bool ShowWallpaperHint
        {
            get => showWallpaperHint;
            set => SetProperty(ref showWallpaperHint, value, nameof(ShowWallpaperHint));
        }

        public bool ShowLogoHint
        {
            get => showLogoHint;
            set => SetProperty(ref showLogoHint, value, nameof(ShowLogoHint));
        }

        public bool ShowWallpaperWarning
        {
            get => showWallpaperWarning;
            set => SetProperty(ref showWallpaperWarning, value, nameof(ShowWallpaperWarning));
        }

        public bool ShowLogoWarning
        {
            get => showLogoWarning;
            set => SetProperty(ref showLogoWarning, value, nameof(ShowLogoWarning));
        }

        public string WallpaperWarningText
        {
            get => wallpaperWarningText;
            set => SetProperty(ref wallpaperWarningText, value, nameof(WallpaperWarningText));
        }

        public string LogoWarningText
        {
            get => logoWarningText;
            set => SetProperty(ref logoWarningText, value, nameof(LogoWarningText));
        }

        bool is16_9Checked;
        public bool Is16_9Checked
        {
            get => is16_9Checked;
            // Only a true value updates the three preview texts; false leaves them alone, so after
            // any MoveTo call the texts belong to the single ratio set to true.
            set
            {
                if (value)
                {
                    RatioText = "16:9";
                    ResolutionText = "1920x1080 FHD";
                    DeviceText = "21\" GXP";
                }

                SetProperty(ref is16_9Checked, value, nameof(Is16_9Checked));
            }
        }

        bool is16_10Checked;
        public bool Is16_10Checked
        {
            get => is16_10Checked;
            set
            {
                if (value)
                {
                    RatioText = "16:10";
                    ResolutionText = "1680x1050 WSXGA";
                    DeviceText = "22\" GMP";
                }

                SetProperty(ref is16_10Checked, value, nameof(Is16_10Checked));
            }
        }

        bool is5_4Checked;
        public bool Is5_4Checked
        {
            get => is5_4Checked;
            set
            {
                if (value)
                {
                    RatioText = "5:4";
                    ResolutionText = "1280x1024 SXGA";
                    DeviceText = "19\" GXP";
                }

                SetProperty(ref is5_4Checked, value, nameof(Is5_4Checked));
            }
        }

        bool is4_3Checked;
        public bool Is4_3Checked
        {
            get => is4_3Checked;
            set
            {
                if (value)
                {
                    RatioText = "4:3";
                    ResolutionText = "1024x768 XGA";
                    DeviceText = "15\" IND";
                }

                SetProperty(ref is4_3Checked, value, nameof(Is4_3Checked));
            }
        }

        string ratioText;
        public string RatioText
        {
            get => ratioText;
            set => SetProperty(ref ratioText, value, nameof(RatioText));
        }

        string resolutionText;
        public string ResolutionText
        {
            get => resolutionText;
            set => SetProperty(ref resolutionText, value, nameof(ResolutionText));
        }

        string deviceText;
        public string DeviceText
        {
            get => deviceText;
            set => SetProperty(ref deviceText, value, nameof(DeviceText));
        }

        public IImageItem SelectedWallpaper
        {
            get => selectedWallpaper;
            set
            {
                SetProperty(ref selectedWallpaper, value, nameof(SelectedWallpaper));
                // CanGoForward is computed from both selections, so the wizard must be told to
                // re-query it whenever either one changes.
                RaisePropertyChanged(nameof(CanGoForward));
            }
        }

        public IImageItem SelectedLogo
        {
            get => selectedLogo;
            set
            {
                SetProperty(ref selectedLogo, value, nameof(SelectedLogo));
                RaisePropertyChanged(nameof(CanGoForward));
            }
        }

        [Command]
        public void OpenWallpaperFileDialog()
        {
            fileDialogService.Filter = "Image Files (*.JPG;*.PNG;)|*.JPG;*.PNG";

            // The previous selection is cleared before the dialog opens, so cancelling leaves
            // SelectedWallpaper null, the default in the preview, the default box unchecked and
            // Next blocked until a file or the default is chosen.
            ResetWallpaperWarning();
            ResetSelectedWallpaper();
            UseDefaultWallpaper = false;

            if (fileDialogService.ShowDialog())
            {
                var imgFile = fileDialogService.File;

                // Dimensions are checked before file size, so a file failing both shows the
                // resolution warning. A side of exactly 5000 px passes; 5001 fails.
                if (!ValidateMaxDim(imgFile, 5000))
                {
                    ResetSelectedWallpaper();
                    SetWallpaperWarning("The resolution of the image is too high! Less than 5000 px are allowed.");
                    return;
                }

                // 10485760 bytes is 10 × 1024 × 1024, the 10 MB of the warning; a file of exactly
                // that length passes.
                if (!ValidateMaxSize(imgFile, 10485760))
                {
                    ResetSelectedWallpaper();
                    SetWallpaperWarning("The size of the image is too big! Less than 10 MB are allowed.");
                    return;
                }

                // Only a file passing both checks becomes the selected, displayed and
                // last-selected image at once.
                SetSelectedWallpaper(new ImageItemFile(fileDialogService.File));
            }
        }

        [Command]
        public void OpenLogoFileDialog()
        {
            // Mirrors OpenWallpaperFileDialog with the logo slots, the logo warning and the same
            // 5000 px and 10 MB limits.
            fileDialogService.Filter = "Image Files (*.JPG;*.PNG;)|*.JPG;*.PNG";

            ResetLogoWarning();
            ResetSelectedLogo();
            UseDefaultLogo = false;

            if (fileDialogService.ShowDialog())
            {
                var imgFile = fileDialogService.File;

                if (!ValidateMaxDim(imgFile, 5000))
                {
                    ResetSelectedLogo();
                    SetLogoWarning("The resolution of the image is too high! Less than 5000 px are allowed.");
                    return;
                }

                if (!ValidateMaxSize(imgFile, 10485760))
                {
                    ResetSelectedLogo();
                    SetLogoWarning("The size of the image is too big! Less than 10 MB are allowed.");
                    return;
                }

                SetSelectedLogo(new ImageItemFile(fileDialogService.File));
            }
        }

        /// <summary>
        /// Bound to the default checkbox. Checking it selects a fresh default item without touching
        /// lastSelectedWallpaper; unchecking restores that file or, if none was accepted yet,
        /// leaves nothing selected so Next stays disabled.
        /// </summary>
        [Command]
        public void UseDefaultWallpaperChanged(bool isChecked)
        {
            ResetWallpaperWarning();

            if (isChecked)
                SetDefaultSelectedWallpaper();
            else
                LoadLastSelectedWallpaper();
        }

        /// <summary>
        /// Same toggling for the logo, driven by lastSelectedLogo.
        /// </summary>
        [Command]
        public void UseDefaultLogoChanged(bool isChecked)
        {
            ResetLogoWarning();

            if (isChecked)
                SetDefaultSelectedLogo();
            else
                LoadLastSelectedLogo();
        }

        [Command]
        public void PreviewBack()
        {
            MovePreview(false);
        }

        [Command]
        public void PreviewNext()
        {
            MovePreview(true);
        }

        /// <summary>
        /// Cycles forward through 16:9, 16:10, 5:4, 4:3 and back to 16:9; backward runs the same
        /// ring in reverse, e.g. from 16:9 it goes to 4:3. If no ratio flag is true, nothing
        /// changes.
        /// </summary>
        public void MovePreview(bool isForward)
        {
            if (Is16_9Checked)
                if (isForward)
                    MoveTo16_10();
                else
                    MoveTo4_3();
            else if (Is16_10Checked)
                if (isForward)
                    MoveTo5_4();
                else
                    MoveTo16_9();
            else if (Is5_4Checked)
                if (isForward)
                    MoveTo4_3();
                else
                    MoveTo16_10();
            else if (Is4_3Checked)
                if (isForward)
                    MoveTo16_9();
                else
                    MoveTo5_4();
        }

        /// <summary>
        /// Each MoveTo sets exactly one of the four flags true and the other three false, keeping
        /// the preview ratio options mutually exclusive.
        /// </summary>
        public void MoveTo16_9()
        {
            Is16_9Checked = true;
            Is16_10Checked = false;
            Is5_4Checked = false;
            Is4_3Checked = false;
        }

        public void MoveTo16_10()
        {
            Is16_9Checked = false;
            Is16_10Checked = true;
            Is5_4Checked = false;
            Is4_3Checked = false;
        }

        public void MoveTo5_4()
        {
            Is16_9Checked = false;
            Is16_10Checked = false;
            Is5_4Checked = true;
            Is4_3Checked = false;
        }

        public void MoveTo4_3()
        {
            Is16_9Checked = false;
            Is16_10Checked = false;
            Is5_4Checked = false;
            Is4_3Checked = true;
        }

        public SelectWallpaperLogoFilePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;

            // Starting on 16:9 runs its setter, so the ratio, resolution and device texts are
            // filled before the page is first shown.
            Is16_9Checked = true;
            Is16_10Checked = false;
            Is4_3Checked = false;
        }

        public override void OnLoaded()
        {
            // In design mode the wizard model is not read and the page keeps its initial values.
            if (IsInDesignMode)
                return;

            // The shared model carries choices between pages, so returning to this page restores
            // earlier selections; a missing choice falls back to a built-in default with its
            // checkbox on.
            model = Parent.ActionModel as ActionThemeModel;

            if (model.SelectedWallpaper != null)
            {
                SelectedWallpaper = model.SelectedWallpaper;
                DisplayedWallpaper = model.SelectedWallpaper;
                // The checkbox state is derived from the stored item's type rather than kept
                // separately.
                UseDefaultWallpaper = model.SelectedWallpaper is ImageItemDefaultWallpaper;
            }
            else
            {
                SelectedWallpaper = new ImageItemDefaultWallpaper();
                DisplayedWallpaper = new ImageItemDefaultWallpaper();
                UseDefaultWallpaper = true;
            }

            if (model.SelectedLogo != null)
            {
                SelectedLogo = model.SelectedLogo;
                DisplayedLogo = model.SelectedLogo;
                UseDefaultLogo = model.SelectedLogo is ImageItemDefaultLogo;
            }
            else
            {
                SelectedLogo = new ImageItemDefaultLogo();
                DisplayedLogo = new ImageItemDefaultLogo();
                UseDefaultLogo = true;
            }

            // Warnings are cleared last so any left from a previous visit do not reappear.
            ResetWallpaperWarning();
            ResetLogoWarning();
        }

        /// <summary>
        /// Writes the current selections back when the page goes away, null ones included, so the
        /// model matches what the page last held.
        /// </summary>
        public override void OnUnloaded()
        {
            model.SelectedWallpaper = SelectedWallpaper;
            model.SelectedLogo = SelectedLogo;
        }

        /// <summary>
        /// A warning replaces the hint: the hint flag goes false while the warning text and flag
        /// are set; ResetWallpaperWarning reverses all three.
        /// </summary>
        private void SetWallpaperWarning(string warning)
        {
            ShowWallpaperHint = false;
            WallpaperWarningText = warning;
            ShowWallpaperWarning = true;
        }

        private void SetLogoWarning(string warning)
        {
            ShowLogoHint = false;
            LogoWarningText = warning;
            ShowLogoWarning = true;
        }

        private void ResetWallpaperWarning()
        {
            ShowWallpaperHint = true;
            WallpaperWarningText = string.Empty;
            ShowWallpaperWarning = false;
        }

        private void ResetLogoWarning()
        {
            ShowLogoHint = true;
            LogoWarningText = string.Empty;
            ShowLogoWarning = false;
        }

        private void SetSelectedWallpaper(IImageItem image)
        {
            SelectedWallpaper = image;
            DisplayedWallpaper = image;
            lastSelectedWallpaper = image;
        }

        private void SetSelectedLogo(IImageItem image)
        {
            SelectedLogo = image;
            DisplayedLogo = image;
            lastSelectedLogo = image;
        }

        /// <summary>
        /// Clears the selection and the remembered file but still gives the preview a default
        /// image, so the preview keeps showing something while Next is blocked.
        /// </summary>
        private void ResetSelectedWallpaper()
        {
            ImageItemDefaultWallpaper defaultWallpaper = new ImageItemDefaultWallpaper();
            SelectedWallpaper = null;
            DisplayedWallpaper = defaultWallpaper;
            lastSelectedWallpaper = null;
        }

        private void ResetSelectedLogo()
        {
            ImageItemDefaultLogo defaultLogo = new ImageItemDefaultLogo();
            SelectedLogo = null;
            DisplayedLogo = defaultLogo;
            lastSelectedLogo = null;
        }

        /// <summary>
        /// Selects a new default item without clearing lastSelectedWallpaper, which is what lets
        /// LoadLastSelectedWallpaper bring the earlier file back.
        /// </summary>
        private void SetDefaultSelectedWallpaper()
        {
            ImageItemDefaultWallpaper defaultWallpaper = new ImageItemDefaultWallpaper();
            SelectedWallpaper = defaultWallpaper;
            DisplayedWallpaper = defaultWallpaper;
        }

        private void SetDefaultSelectedLogo()
        {
            ImageItemDefaultLogo defaultLogo = new ImageItemDefaultLogo();
            SelectedLogo = defaultLogo;
            DisplayedLogo = defaultLogo;
        }

        private void LoadLastSelectedWallpaper()
        {
            if (lastSelectedWallpaper != null)
                SetSelectedWallpaper(lastSelectedWallpaper);
            else
                ResetSelectedWallpaper();
        }

        private void LoadLastSelectedLogo()
        {
            if (lastSelectedLogo != null)
                SetSelectedLogo(lastSelectedLogo);
            else
                ResetSelectedLogo();
        }

        /// <summary>
        /// Opens the file read-only and disposes the stream once the frame size has been read.
        /// A file that cannot be opened or decoded fails the check, so the page warns instead of
        /// failing.
        /// </summary>
        private bool ValidateMaxDim(IFileInfo file, int maxDim)
        {
            try
            {
                using (var fileStream = new FileStream(FileInfoExtensions.GetFullName(file), FileMode.Open, FileAccess.Read))
                {
                    // DelayCreation defers initializing the frame until it is needed; either pixel
                    // side above maxDim fails, e.g. 6000x3000 with maxDim 5000.
                    BitmapFrame img = BitmapFrame.Create(fileStream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

                    if (img.PixelWidth > maxDim || img.PixelHeight > maxDim)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool ValidateMaxSize(IFileInfo file, long maxSize)
        {
            // A Length greater than maxSize fails; an equal Length passes.
            if (file.Length > maxSize)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the same two selections as OnUnloaded, so the model holds them at the Next step
        /// as well as on unload.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            model.SelectedWallpaper = SelectedWallpaper;
            model.SelectedLogo = SelectedLogo;
        }

        #region Interface ISupportWizardNextCommand
        /// <summary>
        /// A default item counts as a selection; only a null wallpaper or logo blocks moving
        /// forward.
        /// </summary>
        public bool CanGoForward => SelectedLogo != null && SelectedWallpaper != null;

        /// <summary>
        /// Leaves the CancelEventArgs untouched, so this page never cancels forward navigation
        /// itself.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
        }
        #endregion
    }
}
