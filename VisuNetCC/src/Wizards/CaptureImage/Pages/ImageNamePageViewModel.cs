/*
 * Lets the user enter a naming pattern for captured images and turns it into one .pfimage path per
 * device on the wizard's network share. OnLoaded resolves services from IoC, picks a default
 * pattern by wizard type, builds the Devices list from the parent's auto-run scripts and fills the
 * placeholder reference list. Every change of ImageName re-expands the pattern for each device and
 * re-runs validation, and the result in IsValid gates the Next button. Online-data change messages
 * rebuild a single device item and trigger the same pass. OnInternalNext writes the final paths
 * back into the parent's scripts, matched by serial number.
 */
using DevExpress.Mvvm;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC.Wizards.CaptureImage.Model;
using System.Reflection;
using VisuNetCC.Db.Models;
using VisuNetCC.Properties;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.EntityFrameworkCore;

namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    public class ImageNamePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand, IDbDataAware
    {
        /// <summary>
        /// Result of the last validation pass. CanGoForward returns it directly, so Next stays
        /// disabled while it is false.
        /// </summary>
        private bool isValid;
        private string warningMessage;
        /// <summary>
        /// These three services stay null until OnLoaded resolves them, so members that use them
        /// must not run earlier.
        /// </summary>
        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IDeviceItemFactory deviceItemFactory;

        /// <summary>
        /// One item per device of the parent's auto-run scripts; each holds the path expanded from
        /// the pattern for that device.
        /// </summary>
        public ObservableCollection<ImageDeviceItem> Devices { get; } = new ObservableCollection<ImageDeviceItem>();
        /// <summary>
        /// Reference list of placeholder names with sample values taken from the first device,
        /// rebuilt by InitEnvironmentVariableList.
        /// </summary>
        public ObservableCollection<EnvironmentVariableItem> EnvironmentVariables { get; } =
            new ObservableCollection<EnvironmentVariableItem>();

        /// <summary>
        /// Holds the pattern with placeholders such as {DEVICE_NAME}, not a finished file name.
        /// </summary>
        private string imageName = string.Empty;
        
        public ImageNamePageViewModel()
        {
            ShowNextButton = true;
            ShowBackButton = true;
            ShowCancelButton = true;
        }

        public string ImageName
        {
            get { return imageName; }
            set
            {
                // Setting the pattern re-expands every device path and re-validates at once. While
                // Devices is empty, only the empty-pattern check and CheckIfValid run.
                SetProperty(ref imageName, value, "ImageName");
                UpdateImagePath();
            }
        }

        public bool IsValid
        {
            get => isValid;
            set => SetProperty(ref isValid, value);
        }

        public string WarningMessage
        {
            get => warningMessage;
            set => SetProperty(ref warningMessage, value);
        }

        public string ExampleText1
        {
            // Built from the clock on every read, so the sample shows the current year next to the
            // placeholder.
            get => "{DATE_YEAR}_MyImage -> " + DateTime.Now.Year + "_MyImage";
        }

        public string ExampleText2
        {
            // Month and day use the d2 format, so month 3 and day 5 render as 0305, matching what
            // GetImagePathName produces.
            get => "001_{DATE_YEAR}{DATE_MONTH}{DATE_DAY}_Backup -> 001_" + DateTime.Now.Year + DateTime.Now.Month.ToString("d2") + DateTime.Now.Day.ToString("d2") + "_Backup";
        }

        public override void OnLoaded()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();

            // Clone captures default to a _Clone_ name and every other type to _Backup_. Assigning
            // ImageName here already runs UpdateImagePath, before Devices has been rebuilt.
            if (((IAutoRunScriptWizardViewModel)Parent).AutoRunType == AutoRunTypeV2.CaptureCloneImage)
            {
                ImageName = "{DATE_YEAR}{DATE_MONTH}{DATE_DAY}_Clone_{DEVICE_NAME}";
            }
            else
            {
                ImageName = "{DATE_YEAR}{DATE_MONTH}{DATE_DAY}_Backup_{DEVICE_NAME}";
            }
            // Order matters: Devices must be rebuilt before the final UpdateImagePath, because the
            // setter call above ran against the old or empty list.
            RefreshData();
            InitEnvironmentVariableList();
            UpdateImagePath();
        }

        private void InitEnvironmentVariableList()
        {
            // Sample values come from the first script's device only. With no scripts, just the
            // three date entries are added.
            AutoRunScriptWrapper firstDevice = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.FirstOrDefault();
            DeviceModel selectedDevice = null;
            if (firstDevice != null)
            {
                using (Db.Db db = dbProvider.GetDb())
                {
                    // First throws if the database has no device with that id. OnlineData is
                    // included because SHELL_VERSION reads through it after the context is
                    // disposed.
                    selectedDevice = db.Devices.Include(x => x.OnlineData).First(x => x.Id == firstDevice.DeviceId);
                }
            }

            EnvironmentVariables.Clear();
            
            if (firstDevice != null)
            {
                EnvironmentVariables.Add(new EnvironmentVariableItem()
                {
                    VariableName = "DEVICE_NAME",
                    VariableValue = selectedDevice.HostName
                });
                // The null-conditional chain gives an empty shell version, not an exception, when
                // the device has no online data.
                EnvironmentVariables.Add(new EnvironmentVariableItem()
                {
                    VariableName = "SHELL_VERSION",
                    VariableValue = selectedDevice?.OnlineData?.OnlineData?.ShellVersion ?? string.Empty
                });
                EnvironmentVariables.Add(new EnvironmentVariableItem()
                {
                    VariableName = "SERIAL_NUMBER",
                    VariableValue = firstDevice.SerialNumber
                });

            }
            // Date values are captured once, at load, and use the same d2 formatting as the path
            // expansion.
            EnvironmentVariables.Add(new EnvironmentVariableItem()
            {
                VariableName = "DATE_YEAR",
                VariableValue = DateTime.Now.Year.ToString()
            });
            EnvironmentVariables.Add(new EnvironmentVariableItem()
            {
                VariableName = "DATE_MONTH",
                VariableValue = DateTime.Now.Month.ToString("d2")
            });
            EnvironmentVariables.Add(new EnvironmentVariableItem()
            {
                VariableName = "DATE_DAY",
                VariableValue = DateTime.Now.Day.ToString("d2")
            });
        }

        /// <summary>
        /// Expands the pattern into each device's ImagePath, then validates the whole set.
        /// </summary>
        private void UpdateImagePath()
        {
            // An empty pattern stops here and leaves the devices' existing paths untouched.
            if (String.IsNullOrEmpty(ImageName))
            {
                WarningMessage = "The pattern cannot be empty.";
                IsValid = false;
                return;
            }

            bool invalidImageName = false;
            foreach (ImageDeviceItem device in Devices)
            {
                string newImageName = GetImagePathName(device);
                // Every device is still processed after a failure, so each item gets either a path
                // or an empty string. GetImagePathName has already set the warning and set IsValid
                // to false.
                if (string.IsNullOrEmpty(newImageName))
                {
                    invalidImageName = true;
                }
                device.ImagePath = newImageName;
            }
            if (invalidImageName)
            {
                // Skipping CheckIfValid keeps the expansion warning instead of letting validation
                // overwrite it.
                return;
            }
            IsValid = CheckIfValid();
        }

        /// <summary>
        /// Replaces each placeholder with this device's values and places the result, plus
        /// .pfimage, under the first script's share path. Returns an empty string on any error.
        /// </summary>
        private string GetImagePathName(ImageDeviceItem device)
        {
            string imagPathName = string.Empty;
            try
            {
                string imageNamePattern = string.Copy(ImageName);
                string currentShare = string.Empty;
                // The share path comes from the first script and is used for every device.
                AutoRunScriptWrapper firstDevice = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.FirstOrDefault();
                if (firstDevice != null)
                {
                    currentShare = firstDevice.NetworkSharePath;
                    // Appends a trailing backslash when missing. An empty share path makes
                    // Substring throw ArgumentOutOfRangeException, which the ArgumentException
                    // branch below catches.
                    if (!string.Equals(currentShare.Substring(currentShare.Length - 1, 1), "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        currentShare += "\\";
                    }
                }
                // Placeholders match case-insensitively, and the braces are literal because they
                // do not form a regex quantifier. Example:
                // {date_year}{DATE_MONTH}{DATE_DAY}_Backup_{DEVICE_NAME} with host PC1, month 3
                // and day 5 becomes <year>0305_Backup_PC1.
                imageNamePattern = Regex.Replace(imageNamePattern, "{DEVICE_NAME}", device.HostName, RegexOptions.IgnoreCase);
                imageNamePattern = Regex.Replace(imageNamePattern, "{DATE_YEAR}", DateTime.Now.Year.ToString(), RegexOptions.IgnoreCase);
                imageNamePattern = Regex.Replace(imageNamePattern, "{DATE_MONTH}", DateTime.Now.Month.ToString("d2"), RegexOptions.IgnoreCase);
                imageNamePattern = Regex.Replace(imageNamePattern, "{DATE_DAY}", DateTime.Now.Day.ToString("d2"), RegexOptions.IgnoreCase);
                // A null host name, shell version or serial makes Regex.Replace throw
                // ArgumentNullException, which is reported through the invalid-character branch.
                imageNamePattern = Regex.Replace(imageNamePattern, "{SHELL_VERSION}", device.ShellVersion, RegexOptions.IgnoreCase);
                imageNamePattern = Regex.Replace(imageNamePattern, "{SERIAL_NUMBER}", device.Serial, RegexOptions.IgnoreCase);
                // Continuing the example: share S gains a backslash, giving
                // S\<year>0305_Backup_PC1.pfimage.
                imagPathName = Path.Combine(currentShare, imageNamePattern + ".pfimage");
            }
            catch (ArgumentException argumentException)
            {
                Log.Error(this, "Could not combine Image Name with Path.", argumentException);
                WarningMessage = "Invalid char detected. Use another Name.";
                IsValid = false;
                return string.Empty;
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not combine Image Name with Path.", e);
                WarningMessage = "Could not generate Image Path.";
                IsValid = false;
                return string.Empty;
            }
            return imagPathName;
        }

        /// <summary>
        /// Connects to the share, then checks each device until the first failure, whose message
        /// becomes WarningMessage. A pass with no failure clears the warning.
        /// </summary>
        private bool CheckIfValid()
        {
            try
            {
                AutoRunScriptWrapper firstAutoRunScriptWrapper = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.FirstOrDefault();
                if (firstAutoRunScriptWrapper == null)
                {
                    Log.Error(this, "Could not find first firstAutoRunScriptWrapper");
                    return false;
                }

                string username = firstAutoRunScriptWrapper.NetworkShareUser;
                string password = firstAutoRunScriptWrapper.NetworkSharePasswordPlainText;
                string path = firstAutoRunScriptWrapper.NetworkSharePath;
                // A failed connection is only logged; the File.Exists checks below still run.
                if (!IoC.Instance.Get<INetworkShareService>().ConnectToNetworkShare(username, password, path))
                {
                    Log.Error(this, $"Could not connect to {path} with the username {username}");
                }

                bool valid = true;
                string warningMessage = string.Empty;
                foreach (ImageDeviceItem item in Devices)
                {
                    //The count of items with the same path, must be only one, because the item itself should be also in the list
                    int count = 0;
                    // The comparison ignores case, so PC1 and pc1 with a {DEVICE_NAME}-only
                    // pattern give a count of 2 and fail.
                    foreach (ImageDeviceItem item2 in Devices)
                    {
                        if (string.Equals(item.ImagePath, item2.ImagePath, StringComparison.OrdinalIgnoreCase))
                        {
                            count++;
                        }
                    }

                    if (count != 1)
                    {
                        valid = false;
                        warningMessage = Properties.Strings.Wizard_CaptureImage_ImageNamePageView_WarningSameName;
                        break;
                    }
                    // An existing file at the expanded path blocks the step, so a capture does not
                    // reuse an existing image name.
                    if (File.Exists(item.ImagePath))
                    {
                        valid = false;
                        warningMessage = Properties.Strings.Wizard_CaptureImage_ImageNamePageView_WarningImageExist +
                                         " " + item.ImagePath;
                        break;
                    }

                    if (((IAutoRunScriptWizardViewModel)Parent).AutoRunType == AutoRunTypeV2.CaptureCloneImage)
                    {
                        // Clone captures also reserve the name with _backup before the extension;
                        // for example, X.pfimage also checks X_backup.pfimage.
                        if(File.Exists(item.ImagePath.Replace(".pfimage", "_backup.pfimage")))
                        {
                            valid = false;
                            warningMessage = Properties.Strings.Wizard_CaptureImage_ImageNamePageView_WarningImageExist +
                                             " " + item.ImagePath.Replace(".pfimage", "_backup.pfimage");
                            break;
                        }
                    }

                    // Checks the raw pattern first. The second check covers only the file-name
                    // part of the expanded path, so the backslashes in the share path are not
                    // rejected.
                    string imageName = ImageName;
                    if (!CheckFileNameForInvalidChars(imageName))
                    {
                        valid = false;
                        warningMessage = "File Name not valid. Check the filename for an invalid char.";
                        break;
                    }

                    string imagePath = Path.GetFileName(item.ImagePath);
                    if (!CheckFileNameForInvalidChars(imagePath))
                    {
                        valid = false;
                        warningMessage = "File Name not valid. Check the filename for an invalid char.";
                        break;
                    }

                    // IsFactoryReset600 queries the database once per device. Its First throws
                    // when the id is missing, which lands in the catch below.
                    if (IsFactoryReset600(item.DeviceId) && item.ImagePath.Contains(' '))
                    {
                        valid = false;
                        warningMessage = "Factory Reset Version 6.0.0 does not support spaces in the image name. Use a different name or update the Factory Reset.";
                        break;
                    }
                    // This check does not depend on the current item, so it gives the same answer
                    // on every pass. It matters because FillNewImagePaths matches scripts by
                    // serial number.
                    if(FindDuplicatedSerialNumbers())
                    {
                        valid = false;
                        warningMessage = "At least two deviceIds have the same Serial Number. The Wizard needs a unique identifier for each device.";
                        break;
                    }

                }
                WarningMessage = warningMessage;
                return valid;
            }
            catch (Exception e)
            {
                // Any exception, including from database lookups, yields false with the exception
                // text as the warning.
                Log.Error(this, "Could not validate Image Name: " + e.Message);
                WarningMessage = "Could not validate Image Name: " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// For each device, counts how many devices share its serial, itself included, so a count
        /// of 2 means a duplicate. The comparison ignores case, and two null serials also count as
        /// equal.
        /// </summary>
        private bool FindDuplicatedSerialNumbers()
        {
            bool found = false;
            foreach (ImageDeviceItem item1 in Devices)
            {
                if (found == true) break;

                int count = 0;
                foreach (ImageDeviceItem item2 in Devices)
                {
                    if (string.Equals(item1.Serial, item2.Serial, StringComparison.OrdinalIgnoreCase))
                    {
                        count++;
                        if(count >= 2)
                        {
                            found = true;
                            break;
                        }
                    }
                    
                }
            }
            return found;
        }

        private bool IsFactoryReset600(int deviceId)
        {
            DeviceModel device;
            using (Db.Db db = dbProvider.GetDb())
            {
                device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
            }

            if (device == null || device.OnlineData?.OnlineData?.FactoryResetVersion == null)
            {
                Log.Debug(this, $"Could not get the online data of device {device.Name}");
                return false;
            }

            if (!Version.TryParse(device?.OnlineData?.OnlineData?.FactoryResetVersion, out Version factoryResetVersion))
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {device.Name}");
                return false;
            }

            if (factoryResetVersion == null)
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {device.Name}");
                return false;
            }

            if (factoryResetVersion >= new Version(6, 0, 0, 0) && factoryResetVersion <= new Version(6, 0, 0, 218)) return true;
            return false;
        }

        /// <summary>
        /// Copies each device's expanded path into every script with the same serial, ignoring
        /// case. It relies on CheckIfValid having ruled out duplicate serials.
        /// </summary>
        private void FillNewImagePaths()
        {
            foreach (AutoRunScriptWrapper item in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts)
            {
                foreach (ImageDeviceItem newItem in Devices)
                {
                    if (string.Equals(item.SerialNumber, newItem.Serial, StringComparison.OrdinalIgnoreCase))
                    {
                        item.ImagePath = newItem.ImagePath;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects null or empty names and any name holding a platform-invalid file-name character
        /// or one of the five extra characters added below.
        /// </summary>
        private bool CheckFileNameForInvalidChars(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            bool valid = true;

            List<char> invalidChars = Path.GetInvalidFileNameChars().ToList();
            invalidChars.Add('´');
            invalidChars.Add('`');
            invalidChars.Add('\'');
            invalidChars.Add('@');
            invalidChars.Add('§');

            foreach (char c in invalidChars)
            {
                if (fileName.Contains(c))
                {
                    valid = false;
                    break;
                }
            }
            return valid;
        }
        /// <summary>
        /// Writes the current expanded paths into the parent's scripts when the wizard moves on.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            FillNewImagePaths();
        }

        

        // Copies all public, readable properties from one object to another
        private void CopyPropertiesTo<T, TU>(T source, TU dest)
        {
            // Uses the compile-time types T and TU, so properties found only on a runtime subtype
            // are ignored. Matching is by name alone, and a type mismatch makes SetValue throw.
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties()
                .Where(x => x.CanWrite)
                .ToList();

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

        #region DataTableHandling

        private void ClearData()
        {
            Devices.Clear();
        }

        

        /// <summary>
        /// Creates one item per script's DeviceId through the factory. An exception is logged and
        /// leaves the list with only the items added so far.
        /// </summary>
        public void RefreshData()
        {
            ClearData();
            try
            {
                foreach (int deviceId in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.Select(x => x.DeviceId))
                {
                    ImageDeviceItem item = deviceItemFactory.CreateItem<ImageDeviceItem>(deviceId);
                    Devices.Add(item);
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Populate Device list.", e);
            }
        }
        /// <summary>
        /// Updates the first item with this id in place, so bindings to it stay valid. It then
        /// re-expands every path, since host name, shell version or serial may have changed.
        /// </summary>
        private void RefreshItem(int deviceId)
        {
            if (!Devices.Any(x => x.DeviceId == deviceId))
            {
                Log.Debug(this, "Device is not inside the list.");
                return;
            }

            ImageDeviceItem item = Devices.First(x => x.DeviceId == deviceId);
            
            // The copy would overwrite the computed ImagePath with the new item's value, so it is
            // saved and restored; UpdateImagePath then recomputes it anyway.
            string currentImagePath = item.ImagePath;
            ImageDeviceItem newItem = deviceItemFactory.CreateItem<ImageDeviceItem>(deviceId);
            CopyPropertiesTo(newItem, item);
            item.ImagePath = currentImagePath;
            UpdateImagePath();
        }

        
        /// <summary>
        /// messenger is resolved in OnLoaded, so registering before that does nothing.
        /// </summary>
        public void RegisterMessages()
        {
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        public void UnregisterMessages()
        {
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // Only online-data changes are handled; other change types are ignored.
            if (obj.DeviceChangeType == DeviceChangeType.OnlineDataChanged)
            {
                //Update the single item
                RefreshItem(obj.DeviceId);
            }
        }
        #endregion
        public bool CanGoForward => IsValid;

        public void OnGoForward(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Going back is always allowed, even while the pattern is invalid.
        /// </summary>
        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    } 
}
