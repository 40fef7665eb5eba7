/*
 * Lets the user pick an image file for each device listed in the parent wizard's autorun scripts,
 * and shows the device's data beside the image's data for the selected device. OnLoaded resolves
 * services from IoC, builds one ImageDeviceItem per autorun script with a device info model read
 * from the database, validates every device and subscribes to device-changed messages. Images come
 * either from a file dialog for one device or from the autocomplete command, which scans the first
 * script's network share on a background task and gives each device its first matching .pfimage.
 * Validation writes each item's error flag and message through the dispatcher and sets
 * CanGoForward. On Next, the chosen paths are written back to the autorun scripts whose serial
 * numbers match.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models.FactoryReset;

namespace VisuNetCC.Wizards.ApplyImage.Pages
{
    public class SelectImagePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        private ICommand<ImageDeviceItem> selectImagePathCommand;

        private ImageDeviceItem selectedDevice;

        private bool isSelectEnabled = false;

        /// <summary>
        /// Resolved from IoC in OnLoaded, not in the constructor, so all four stay null until the
        /// page is loaded; the SelectedDevice setter and RefreshData depend on that order.
        /// </summary>
        private IDispatcher dispatcher;
        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;

        /// <summary>
        /// Fetched from the view's service container on each access; SelectImagePathCommandExecute
        /// sets its title and filter, then shows it.
        /// </summary>
        private IOpenFileDialogService fileDialogService
        {
            get { return GetService<IOpenFileDialogService>(); }
        }

        /// <summary>
        /// Holds one entry per autorun script, rebuilt by RefreshData and emptied by ClearData; a
        /// device named by several scripts appears several times, which the duplicate-serial check
        /// then rejects.
        /// </summary>
        public ObservableCollection<ImageDeviceItem> Devices { get; } = new ObservableCollection<ImageDeviceItem>();

        public SelectImagePageViewModel()
        {
            ShowNextButton = true;
            ShowBackButton = true;
            ShowCancelButton = true;
            SelectImagePathCommand = new DelegateCommand<ImageDeviceItem>(SelectImagePathCommandExecute, CanSelectImagePathCommandExecute);
            AutocompleteCommand = new AsyncCommand(AutocompleteCommandExecute);
            IsSelectEnabled = true;
        }

        public ICommand AutocompleteCommand { get; set; }

        /// <summary>
        /// The setter queues UpdateTableProperties so that all twelve comparison properties are
        /// read again for the new device; it needs dispatcher, so it must not be set before
        /// OnLoaded.
        /// </summary>
        public ImageDeviceItem SelectedDevice
        {
            get => selectedDevice;
            set
            {
                SetProperty(ref selectedDevice, value, () => SelectedDevice);
                dispatcher.BeginInvoke(UpdateTableProperties);
            }
        }

        /// <summary>
        /// Set to false while the autocomplete search runs; CanSelectImagePathCommandExecute
        /// returns this value, so the per-device browse command is disabled during a search.
        /// </summary>
        public bool IsSelectEnabled
        {
            get => isSelectEnabled;
            set => SetProperty(ref isSelectEnabled, value, () => IsSelectEnabled);
        }

        /// <summary>
        /// Each Device/Image property pair below returns string.Empty when the selected device, its
        /// model or the field is missing, so the table shows a blank instead of null. None of them
        /// raise change notifications on their own; UpdateTableProperties has to be called after a
        /// model changes.
        /// </summary>
        public string DeviceImageType
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.DeviceInfoFileModel.ImageType.ToString();
            }
        }

        public string ImageImageType
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel == null)
                {
                    return string.Empty;
                }

                return SelectedDevice?.ImageInfoFileModel?.ImageType.ToString();
            }
        }

        public string DeviceDescription
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel?.Description == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.DeviceInfoFileModel.Description;
            }
        }

        public string ImageDescription
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel?.Description == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.ImageInfoFileModel.Description;
            }
        }

        public string DeviceVersion
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel?.Version == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.DeviceInfoFileModel.Version;
            }
        }

        public string ImageVersion
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel?.Version == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.ImageInfoFileModel.Version;
            }
        }

        /// <summary>
        /// Joins the list with ", ", so ["1.2", "1.3"] becomes "1.2, 1.3"; on the device side the
        /// list comes from CreateFileModelFormDeviceData and holds a single entry.
        /// </summary>
        public string DeviceCompatibleVersions
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel?.CompatibleVersions == null)
                {
                    return string.Empty;
                }

                return string.Join(", ", SelectedDevice?.DeviceInfoFileModel?.CompatibleVersions?.ToArray());
            }
        }

        /// <summary>
        /// Gives the same text as the device side, for example "1.2, 1.3", because a Join over one
        /// string returns that string unchanged.
        /// </summary>
        public string ImageCompatibleVersions
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel?.CompatibleVersions == null)
                {
                    return string.Empty;
                }

                return string.Join(", ", string.Join(", ", SelectedDevice?.ImageInfoFileModel?.CompatibleVersions?.ToArray()));
            }
        }

        public string DeviceSerial
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel?.Serial == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.DeviceInfoFileModel.Serial;
            }
        }

        public string ImageSerial
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel?.Serial == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.ImageInfoFileModel.Serial;
            }
        }


        /// <summary>
        /// On the device side this value comes from the offline data's global settings, not from
        /// the online data.
        /// </summary>
        public string DeviceTouch
        {
            get
            {
                if (SelectedDevice?.DeviceInfoFileModel?.Touch == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.DeviceInfoFileModel.Touch;
            }
        }

        public string ImageTouch
        {
            get
            {
                if (SelectedDevice?.ImageInfoFileModel?.Touch == null)
                {
                    return string.Empty;
                }

                return SelectedDevice.ImageInfoFileModel.Touch;
            }
        }

        /// <summary>
        /// The services are resolved first because RefreshData uses the database, the factory and
        /// the dispatcher. Registration comes after the list is built, so a change message cannot
        /// refer to a list that is still being filled.
        /// </summary>
        public override void OnLoaded()
        {
            dispatcher = IoC.Instance.Get<IDispatcher>();
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            RefreshData();
            RegisterMessages();
        }

        /// <summary>
        /// Unsubscribes before clearing so that no message can refresh items that are being
        /// removed; any exception is logged so that unloading goes on.
        /// </summary>
        public override void OnUnloaded()
        {
            try
            {
                UnregisterMessages();
                ClearData();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not Unload view.", ex);
            }
        }

        public ICommand<ImageDeviceItem> SelectImagePathCommand
        {
            get => selectImagePathCommand;
            set => SetProperty(ref selectImagePathCommand, value, () => SelectImagePathCommand);
        }

        /// <summary>
        /// Raises one combined change for all twelve Device/Image comparison properties.
        /// </summary>
        private void UpdateTableProperties()
        {
            RaisePropertiesChanged(new string[]
            {
                nameof(DeviceImageType),
                nameof(ImageImageType),
                nameof(DeviceDescription),
                nameof(ImageDescription),
                nameof(DeviceVersion),
                nameof(ImageVersion),
                nameof(DeviceCompatibleVersions),
                nameof(ImageCompatibleVersions),
                nameof(DeviceSerial),
                nameof(ImageSerial),
                nameof(DeviceTouch),
                nameof(ImageTouch),
            });
        }

        /// <summary>
        /// Builds a new model from the database on every call; nothing is cached.
        /// </summary>
        private ImageInfoFileModel GetDeviceInfoModel(ImageDeviceItem item)
        {
            return CreateFileModelFormDeviceData(item.DeviceId);
        }

        /// <summary>
        /// Passes the item's ImagePath and the entry name "ImageInfo.txt" to
        /// ImageCompatibilityService; exceptions from the service reach the caller.
        /// </summary>
        private ImageInfoFileModel GetImageInfoModel(ImageDeviceItem item)
        {
            return ImageCompatibilityService.GetImageInfoDataFromPFImage(item.ImagePath, "ImageInfo.txt");
        }

        /// <summary>
        /// Returns true when either model is null, when any scalar field differs, or when the
        /// CompatibleVersions differ as sets. Order is ignored: [a, b] against [b, a] counts as
        /// unchanged. Only the new entries are looked up in the old list, so old [a, b] against new
        /// [a, a] also counts as unchanged.
        /// </summary>
        private bool CheckIfDeviceInfoModelChanged(ImageInfoFileModel oldDeviceInfoModel, ImageInfoFileModel newDeviceInfoModel)
        {
            if (oldDeviceInfoModel == null || newDeviceInfoModel == null)
            {
                return true;
            }

            if (!string.Equals(oldDeviceInfoModel.Version, newDeviceInfoModel.Version) ||
                !string.Equals(oldDeviceInfoModel.Serial, newDeviceInfoModel.Serial) ||
                !string.Equals(oldDeviceInfoModel.Description, newDeviceInfoModel.Description) ||
                !string.Equals(oldDeviceInfoModel.Touch, newDeviceInfoModel.Touch) ||
                oldDeviceInfoModel.ImageType != newDeviceInfoModel.ImageType)
            {
                return true;
            }

            if (oldDeviceInfoModel.CompatibleVersions.Count != newDeviceInfoModel.CompatibleVersions.Count)
            {
                return true;
            }

            foreach (var item in newDeviceInfoModel.CompatibleVersions)
            {
                if (!oldDeviceInfoModel.CompatibleVersions.Contains(item))
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateDeviceInfoModel(ImageDeviceItem item, ImageInfoFileModel infoModel)
        {
            item.DeviceInfoFileModel = infoModel;
        }

        private void UpdateImageInfoModel(ImageDeviceItem item, ImageInfoFileModel infoModel)
        {
            item.ImageInfoFileModel = infoModel;
        }

        /// <summary>
        /// Runs on the autocomplete background task. It uses only the first autorun script's share
        /// credentials and path. With no script it returns at once; if the connection fails it logs
        /// and returns, leaving each device's CompatibleImages as they were.
        /// </summary>
        private void SearchCompatibleImages()
        {
            var autorunScript = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.FirstOrDefault();

            if (autorunScript == null)
            {
                return;
            }

            string username = autorunScript.NetworkShareUser;
            string password = autorunScript.NetworkSharePasswordPlainText;
            string path = autorunScript.NetworkSharePath;

            var networkShareService = IoC.Instance.Get<INetworkShareService>();

            if (!networkShareService.ConnectToNetworkShare(username, password, path))
            {
                Log.Error(this, "Could not connect to " + path + " with the username " + username);
                return;
            }

            // CompatibleImages is changed only through dispatcher.Invoke, because this code runs
            // off the UI thread and the collection belongs to bound items.
            foreach (var currentDevice in Devices)
            {
                dispatcher.Invoke(() =>
                {
                    currentDevice.CompatibleImages.Clear();
                });
            };

            // Each image file is read once, and the device model is rebuilt from the database for
            // every image and device pair. An error for one device skips only that pair; an error
            // reading the image skips that image for every device.
            foreach (var currentImagePath in GetImages(path))
            {
                try
                {
                    var currentImageFileModel = ImageCompatibilityService.GetImageInfoDataFromPFImage(currentImagePath, "ImageInfo.txt");

                    foreach (var currentDevice in Devices)
                    {
                        try
                        {
                            ImageInfoFileModel currentDeviceFileModel = CreateFileModelFormDeviceData(currentDevice.DeviceId);

                            // The continue ensures that an image passing both the backup test and
                            // the compatibility test is added only once.
                            if (ImageCompatibilityService.IsBackupFromDevice(currentDeviceFileModel, currentImageFileModel))
                            {
                                dispatcher.Invoke(() =>
                                {
                                    currentDevice.CompatibleImages.Add(currentImagePath);
                                });
                                continue;
                            }

                            if (ImageCompatibilityService.IsCompatible(currentDeviceFileModel, currentImageFileModel))
                            {
                                dispatcher.Invoke(() =>
                                {
                                    currentDevice.CompatibleImages.Add(currentImagePath);
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(this, "Could not create currentDeviceFileModel and check if device is compatible.", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not get the currentImageFileModel from a PFImage.", ex);
                }
            }

            // Each device with at least one match gets the first one as its ImagePath, in the
            // order GetImages returned them; a device with no match keeps its earlier path.
            foreach (var currentDevice in Devices)
            {
                if (currentDevice.CompatibleImages.Count > 0)
                {
                    dispatcher.Invoke(() =>
                    {
                        currentDevice.ImagePath = currentDevice.CompatibleImages.FirstOrDefault();
                    });
                }
            };
        }

        /// <summary>
        /// Loads the device with its online and offline data in a short-lived context; First throws
        /// if the id is not found. Both Version and the single CompatibleVersions entry take the
        /// online ImageVersion. ImageType is not set and keeps its default. Only Touch falls back
        /// to an empty string; the online fields have no null guard, so a device without online
        /// data causes an exception here.
        /// </summary>
        private ImageInfoFileModel CreateFileModelFormDeviceData(int deviceId)
        {
            DeviceModel dm;
            using (var db = dbProvider.GetDb())
            {
                dm = db.Devices
                    .Include(x => x.OnlineData)
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);
            }

            return new ImageInfoFileModel
            {
                CompatibleVersions = new List<string>() { dm.OnlineData.OnlineData.ImageVersion },
                Description = dm.OnlineData.OnlineData.Description,
                Serial = dm.OnlineData.OnlineData.SerialNumber,
                Version = dm.OnlineData.OnlineData.ImageVersion,
                Touch = dm?.OfflineData?.OfflineData?.GlobalSettings?.SelectedTouchScreenView ?? string.Empty,
            };
        }


        /// <summary>
        /// Lists only the top folder, and the extension test is exact and case-sensitive, so
        /// "a.PFIMAGE" is left out here even though IsPathValid accepts it.
        /// </summary>
        private List<string> GetImages(string filePath)
        {
            return Directory.GetFiles(filePath).ToList().Where(x => string.Equals(Path.GetExtension(x), ".pfimage")).ToList();
        }

        /// <summary>
        /// A null item is logged and ignored. The dialog opens in the first script's share folder
        /// when the item has no path yet, otherwise in the folder of its current image.
        /// </summary>
        private void SelectImagePathCommandExecute(ImageDeviceItem imageDeviceItem)
        {
            if (imageDeviceItem == null)
            {
                Log.Error(this, "imageDeviceItem is null");
                return;
            }

            string path = string.Empty;

            if (string.IsNullOrEmpty(imageDeviceItem.ImagePath))
            {
                path = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.FirstOrDefault()?.AutoRunScript.NetworkShareParameters.Path;
            }
            else
            {
                path = Path.GetDirectoryName(imageDeviceItem.ImagePath);
            }

            fileDialogService.Title = "Select the image";
            fileDialogService.Filter = "Device Images (*.pfimage)|*.pfimage";

            // ImagePath changes only when the dialog is confirmed. The devices are validated and
            // the table refreshed either way.
            if (fileDialogService.ShowDialog(null, path))
            {
                imageDeviceItem.ImagePath = fileDialogService.File.GetFullName();
            }

            // Validating all devices recomputes CanGoForward from every item, not only from the
            // one just changed.
            ValidateAllDevices();
            UpdateTableProperties();
        }

        /// <summary>
        /// Ignores the item and depends only on IsSelectEnabled.
        /// </summary>
        private bool CanSelectImagePathCommandExecute(ImageDeviceItem imageDeviceItem)
        {
            return IsSelectEnabled;
        }


        /// <summary>
        /// Starts a new task so that share access, file reads and database queries run off the UI
        /// thread; the returned task lets AsyncCommand follow its completion.
        /// </summary>
        private Task AutocompleteCommandExecute()
        {
            var task = new Task(SearchAndValidateImages);
            task.Start();
            return task;
        }


        /// <summary>
        /// Search first so that validation sees the new ImagePaths, then refresh the table;
        /// IsSelectEnabled stays false for the whole sequence.
        /// </summary>
        private void SearchAndValidateImages()
        {
            IsSelectEnabled = false;
            SearchCompatibleImages();
            ValidateAllDevices();
            UpdateTableProperties();
            IsSelectEnabled = true;
        }

        /// <summary>
        /// For each device, only the first script whose serial matches, ignoring case, is updated.
        /// It is always marked ApplyImage, but its ImagePath is replaced only when the device has a
        /// non-blank path; otherwise the script keeps its earlier value.
        /// </summary>
        private void UpdateAutoRunScriptImagePaths()
        {
            foreach (var device in Devices)
            {
                foreach (var autoRunScript in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts)
                {
                    if (string.Equals(device.Serial, autoRunScript.SerialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        autoRunScript.AutoRunType = RMShell.FactoryReset.Shared.Models.AutoRunScriptV2.AutoRunTypeV2.ApplyImage;
                        if (string.IsNullOrWhiteSpace(device.ImagePath))
                        {
                            break;
                        }
                        autoRunScript.ImagePath = device.ImagePath;
                        break;
                    }
                }
            }
        }

        private bool IsFactoryReset600(int deviceId)
        {
            DeviceModel dm;

            using (var db = dbProvider.GetDb())
            {
                dm = db.Devices
                    .Include(x => x.OnlineData)
                    .First(x => x.Id == deviceId);
            }

            if (dm == null || dm.OnlineData?.OnlineData?.FactoryResetVersion == null)
            {
                Log.Debug(this, $"Could not get the online data of device {dm.Name}");
                return false;
            }

            if (!Version.TryParse(dm?.OnlineData?.OnlineData?.FactoryResetVersion, out var factoryResetVersion))
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {dm.Name}");
                return false;
            }

            if (factoryResetVersion == null)
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {dm.Name}");
                return false;
            }

            if (factoryResetVersion >= new Version(6, 0, 0, 0) && factoryResetVersion <= new Version(6, 0, 0, 218))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every device is validated without stopping at the first failure, so each item gets its
        /// own message. CanGoForward is true only if all pass, and also when the list is empty.
        /// </summary>
        private void ValidateAllDevices()
        {
            bool canGoForward = true;

            foreach (var device in Devices)
            {
                if (!ValidateRMDeviceImageItem(device))
                {
                    canGoForward = false;
                }
            }

            CanGoForward = canGoForward;
        }

        /// <summary>
        /// The image model is stored on the item before the check, so the table shows the image's
        /// data even when it is rejected. The image passes if it is either a backup of this device
        /// or compatible with it.
        /// </summary>
        private bool ValidateImageIsCompatible(ImageDeviceItem item)
        {
            var imageInfoFileModel = GetImageInfoModel(item);
            UpdateImageInfoModel(item, imageInfoFileModel);
            var deviceInfoFileModel = GetDeviceInfoModel(item);

            return ImageCompatibilityService.IsBackupFromDevice(deviceInfoFileModel, imageInfoFileModel) ||
                   ImageCompatibilityService.IsCompatible(deviceInfoFileModel, imageInfoFileModel);
        }

        private string ValidateImageNameIsCompatible(ImageDeviceItem item)
        {
            var errorText = string.Empty;

            if (IsFactoryReset600(item.DeviceId) && item.ImagePath.Contains(" "))
            {
                errorText = "Factory Reset Version 6.0.0 does not support spaces in the image name. Use a different name or update the Factory Reset.";
            }

            return errorText;
        }

        /// <summary>
        /// Checks run in a fixed order: path, compatibility, name, then unique serial. The first
        /// failure sets the message and returns false. Item flags are set through BeginInvoke
        /// because this can run on the background task, so the UI may show them slightly later than
        /// the return value.
        /// </summary>
        private bool ValidateRMDeviceImageItem(ImageDeviceItem item)
        {
            if (!IsPathValid(item.ImagePath))
            {
                dispatcher.BeginInvoke(() =>
                {
                    item.ValidationError = true;
                    item.ValidationMessage = "Image Path not valid. Check if the file exists or an invalid char is in the path. E.g. #";
                });

                // After an invalid path, the stored image model is blanked in place so that the
                // image side of the table shows empty values instead of data from the earlier
                // image.
                if (item != null &&
                    item.ImageInfoFileModel != null)
                {
                    item.ImageInfoFileModel.CompatibleVersions?.Clear();
                    item.ImageInfoFileModel.Description = string.Empty;
                    item.ImageInfoFileModel.ImageType = RMShell.FactoryReset.Shared.Models.ImageType.Unknown;
                    item.ImageInfoFileModel.Serial = string.Empty;
                    item.ImageInfoFileModel.Touch = string.Empty;
                    item.ImageInfoFileModel.Version = string.Empty;
                }
                return false;
            }

            if (!ValidateImageIsCompatible(item))
            {
                dispatcher.BeginInvoke(() =>
                {
                    item.ValidationError = true;
                    item.ValidationMessage = "Image is not compatible.";
                });

                return false;
            }

            string imageNameError = ValidateImageNameIsCompatible(item);
            if (!string.IsNullOrEmpty(imageNameError))
            {
                dispatcher.BeginInvoke(() =>
                {
                    item.ValidationError = true;
                    item.ValidationMessage = imageNameError;
                });

                return false;
            }

            // Runs last, so an item with a bad image reports the image problem even if its serial
            // is also duplicated.
            if (IsSerialNumberDuplicated(item.Serial))
            {
                dispatcher.BeginInvoke(() =>
                {
                    item.ValidationError = true;
                    item.ValidationMessage = "Duplicated Serial Number found. The Wizard needs a unique identifier for each device.";
                });

                return false;
            }

            dispatcher.BeginInvoke(() =>
            {
                item.ValidationError = false;
                item.ValidationMessage = "Image is valid.";
            });

            return true;
        }

        /// <summary>
        /// The count includes the device being checked, so a count of 2 means another entry shares
        /// the serial. The test ignores case, so "AB1" and "ab1" are duplicates; two null serials
        /// also count as equal.
        /// </summary>
        private bool IsSerialNumberDuplicated(string serialNumber)
        {
            var duplicatedFound = false;
            var count = 0;

            foreach (var device in Devices)
            {
                if (string.Equals(serialNumber, device.Serial, StringComparison.OrdinalIgnoreCase))
                {
                    count++;
                    if (count >= 2)
                    {
                        duplicatedFound = true;
                        break;
                    }
                }
            }

            return duplicatedFound;
        }

        /// <summary>
        /// A valid path must exist, end in .pfimage in any case, start with \\ (a UNC network path)
        /// and contain no '#'. File.Exists returns false for null or malformed paths, and any other
        /// exception is logged and gives false.
        /// </summary>
        private bool IsPathValid(string imagePath)
        {
            try
            {
                if (!File.Exists(imagePath))
                {
                    return false;
                }

                if (!string.Equals(Path.GetExtension(imagePath), ".pfimage", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (!imagePath.StartsWith(@"\\"))
                {
                    return false;
                }

                if (imagePath.Contains("#"))
                {
                    Log.Error(this, "Incompatible char inside image path detected: #");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Path is not valid.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs when the wizard moves past this page, copying the chosen paths into the autorun
        /// scripts.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            UpdateAutoRunScriptImagePaths();
        }

        /// <summary>
        /// Copies public properties by name, using the declared generic types rather than the
        /// runtime types. Reference values are assigned, not cloned. A name match with an
        /// incompatible type makes SetValue throw.
        /// </summary>
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                if (destProps.Any(x => x.Name == sourceProp.Name))
                {
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite)
                    { // check if the property can be set or no.
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Setting SelectedDevice to null queues a table refresh, so this also requires the
        /// dispatcher to be resolved.
        /// </summary>
        private void ClearData()
        {
            Devices.Clear();
            SelectedDevice = null;
        }

        /// <summary>
        /// The table is refreshed first, then validation sets CanGoForward and the item messages,
        /// and the first device is selected. An exception for one device stops the loop and is
        /// logged, keeping whatever devices were already added.
        /// </summary>
        public void RefreshData()
        {
            ClearData();

            try
            {
                foreach (var deviceId in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.Select(x => x.DeviceId))
                {
                    var importItem = deviceItemFactory.CreateItem<ImageDeviceItem>(deviceId);
                    UpdateDeviceInfoModel(importItem, GetDeviceInfoModel(importItem));
                    Devices.Add(importItem);
                }

                UpdateTableProperties();
                ValidateAllDevices();
                SelectedDevice = Devices.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Populate Device list.", ex);
            }
        }


        /// <summary>
        /// Only the first item with this id is updated. The new factory values are copied onto the
        /// existing instance, so the collection and SelectedDevice keep the same object. ImagePath
        /// is saved and restored because the copy would overwrite it.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (!Devices.Any(x => x.DeviceId == deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }

            var item = Devices.First(x => x.DeviceId == deviceId);
            var itemPath = item.ImagePath;
            var itemNew = deviceItemFactory.CreateItem<ImageDeviceItem>(deviceId);

            var oldDeviceInfoModel = item.DeviceInfoFileModel;
            CopyPropertiesTo(itemNew, item);
            item.ImagePath = itemPath;

            var newDeviceInfoModel = GetDeviceInfoModel(item);

            // If the rebuilt model has the same contents, the previous model object is put back,
            // since the property copy may have replaced it with the factory item's value.
            if (CheckIfDeviceInfoModelChanged(oldDeviceInfoModel, newDeviceInfoModel))
            {
                UpdateDeviceInfoModel(item, newDeviceInfoModel);
            }
            else
            {
                UpdateDeviceInfoModel(item, oldDeviceInfoModel);
            }

            ValidateAllDevices();
            UpdateTableProperties();
        }

        /// <summary>
        /// The null-conditional means that calling this before OnLoaded has resolved the messenger
        /// does nothing.
        /// </summary>
        public void RegisterMessages()
        {
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        /// <summary>
        /// Only OnlineDataChanged leads to a refresh; every other change type is ignored.
        /// </summary>
        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                RefreshItem(obj.DeviceId);
            }
        }

        /// <summary>
        /// Set only by ValidateAllDevices; this property raises no change notification itself.
        /// </summary>
        public bool CanGoForward { get; private set; }

        /// <summary>
        /// Leaves the event arguments untouched, so moving forward is never cancelled here.
        /// </summary>
        public void OnGoForward(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Going back is always allowed, and OnGoBack does not cancel it.
        /// </summary>
        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
